/*
 * Shows a list of receipt or fee-item details and sends toolbar taps on to other pages. One
 * constructor binds receipt details as given. The other first gives each fee item a color from a
 * fixed eight-entry palette, cycling by index, and then binds the list. Selecting a row clears the
 * selection, and each toolbar item's string CommandParameter picks the page to push.
 */
using System;
using System.Collections.Generic;
using Veldevik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceReceiptsDetail : ContentPage
    {
        /// <summary>
        /// Colors are handed out in this order and repeat after the eighth item.
        /// </summary>
        string[] color = new string[8] { "#B0DE09", "#DD6800", "#BF414F", "#049094", "#223A75", "#CC900C", "#D5B417", "#00A9C9" };

        public InvoiceReceiptsDetail()
        {
            InitializeComponent();
        }

        public InvoiceReceiptsDetail(List<ParentReceiptDetail> receiptDetails)
        {
            InitializeComponent();
            this.InvoiceReceiptsList.ItemsSource = receiptDetails;
        }

        public InvoiceReceiptsDetail(List<PortalInvoiceFeeItemDetailList> receiptDetails)
        {
            InitializeComponent();
            SetInvoiceReceiptsListItemsSource(receiptDetails);
        }

        /// <summary>
        /// The caller's list is changed in place, so its items keep the assigned colors after
        /// binding.
        /// </summary>
        private void SetInvoiceReceiptsListItemsSource(List<PortalInvoiceFeeItemDetailList> receiptDetails)
        {
            for (int i = 0; i < receiptDetails.Count; i++)
            {
                // This guard keeps the modulo below from dividing by zero if the palette is ever
                // empty.
                if (color.Length > 0)
                {
                    // For example, the item at index 9 gets color[9 % 8], which is color[1],
                    // "#DD6800".
                    receiptDetails[i].Color = color[i % color.Length];
                }
            }
            this.InvoiceReceiptsList.ItemsSource = receiptDetails;
        }

        void InvoiceReceiptsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be selected again. Setting it to null
            // raises ItemSelected once more, and that call only sets null again.
            try
            {
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        void ToolbarItem_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // A sender that is not a ToolbarItem throws here, and the empty catch swallows it.
                // PushAsync is not awaited, so navigation runs on after the handler returns.
                switch ((sender as ToolbarItem).CommandParameter as string)
                {
                    case "Profile":
                        Navigation.PushAsync(new ProfilePage());
                        break;

                    case "Calendar":
                        Navigation.PushAsync(new Calendar());
                        break;

                    case "Attendance":
                        Navigation.PushAsync(new Attendance());
                        break;

                    case "Achievement":
                        Navigation.PushAsync(new Achievements());
                        break;

                    case "Address":
                        Navigation.PushAsync(new Address());
                        break;

                    case "Fee":
                        Navigation.PushAsync(new Fee());
                        break;

                    case "Exam":
                        Navigation.PushAsync(new Exam());
                        break;

                    case "Diary":
                        Navigation.PushAsync(new Diary());
                        break;

                    // "Report Card" opens Grades, while "Grade" opens Grade.
                    case "Report Card":
                        Navigation.PushAsync(new Grades());
                        break;
                    case "Grade":
                        Navigation.PushAsync(new Grade());
                        break;
                    case "Health":
                        Navigation.PushAsync(new Health());
                        break;
                    case "Homework":
                        Navigation.PushAsync(new Homework());
                        break;
                    case "Pocket Money":
                        Navigation.PushAsync(new PocketMoney());
                        break;

                    // A missing or unmatched parameter, null included, shows an alert instead of
                    // navigating.
                    default:
                        DisplayAlert("Error", "Invalid Operation", "Ok");
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
