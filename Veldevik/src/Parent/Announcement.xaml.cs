/*
 * Shows the selected child's announcements as a vertical list of tappable cards. The constructor
 * builds the XAML layout and then starts an async fetch. The fetch copies the child's school year
 * into the shared session details, sends them serialized through HttpFactory, and builds one card
 * for each returned announcement. A card has a colored stripe, a bold heading, a download icon
 * when one applies, and the message. Tapping a card pushes an attachment list page for that
 * announcement. An activity indicator replaces the content while the fetch runs.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

using Veldevik.Models;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Announcement : ContentPage
    {
        /// <summary>
        /// Stripe colors are used in order across the cards. With eight entries, the ninth card
        /// takes the first color again.
        /// </summary>
        string[] color = new string[] { "#B0DE09", "#DD6800", "#BF414F", "#049094", "#223A75", "#CC900C", "#D5B417", "#00A9C9" };

        public Announcement()
        {
            InitializeComponent();
            // GetAnnouncements is async void, so the constructor returns before any data arrives.
            // Cards are appended later, and failures are handled inside the method rather than
            // reaching the caller.
            GetAnnouncements();
        }

        private async void GetAnnouncements()
        {
            try
            {
                AnnouncementContainerLoader.IsVisible = false;
                ActivityIndicatorLoader.IsVisible = true;

                // The school year must be set before serialization so that the request covers the
                // currently selected child.
                SelectedChildData.SessionDetails.SchoolYearID = SelectedChildData.SelectedChild.SchoolYearID;
                HttpFactory httpFactory = new HttpFactory();
                var dashboard = await httpFactory.GetDataAsync<ChildrenDashboard>("ChildrenDashBorad", "LoginSessionDetails", "FetchWithStringType", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // If the list comes back null, the foreach throws and control passes to the catch
                // below, which shows the error message.
                List<AnnouncementsModel> announcements = dashboard.AnnouncementList;
                // Index into color, kept between 0 and color.Length - 1. For example, cards 1 to 8
                // use indexes 0 to 7, and card 9 wraps back to 0.
                int clrGenerator = 0;
                foreach (var announcement in announcements)
                {
                    TapGestureRecognizer AttachmentsListGestureRecognizer = new TapGestureRecognizer();
                    AttachmentsListGestureRecognizer.Tapped += (s, e) => {
                        try
                        {
                            // The announcement is read from the CommandParameter set below rather
                            // than from the loop variable, so each card's handler gets its own
                            // item.
                            AnnouncementsModel SelectedAnnouncement = (e as TappedEventArgs).Parameter as AnnouncementsModel;
                            if (SelectedAnnouncement != null)
                            {
                                Navigation.PushAsync(new AnnouncementAttachmentList(SelectedAnnouncement));
                            }

                        }
                        catch (Exception)
                        {
                        }
                    };
                    // This value becomes TappedEventArgs.Parameter in the handler above.
                    AttachmentsListGestureRecognizer.CommandParameter = announcement;
                    BoxView splitBoxView = new BoxView { HeightRequest = 1, BackgroundColor = Color.Black };
                    var containerAnnouncement = new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Margin = 5,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true),
                        GestureRecognizers = { AttachmentsListGestureRecognizer }
                    };
                    // The color is read before the increment. The index resets once it equals the
                    // array length, so it never goes out of range.
                    var containerLeftAnnouncement = new BoxView { WidthRequest = 5, BackgroundColor = Color.FromHex(color[clrGenerator]) };
                    clrGenerator++;
                    if (color.Length == clrGenerator)
                        clrGenerator = 0;
                    var containerRightAnnouncement = new StackLayout
                    {
                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true),
                        Padding = new Thickness(0, 5, 5, 5)
                    };
                    var containerRightAnnouncementHeading = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true)
                    };

                    var containerRightAnnouncementHeadingLabel = new Label
                    {
                        Text = announcement.Heading,
                        FontAttributes = FontAttributes.Bold,
                        LineBreakMode= LineBreakMode.TailTruncation,
                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true)
                    };
                    containerRightAnnouncementHeading.Children.Add(containerRightAnnouncementHeadingLabel);
                    // The download icon is added beside the heading only for announcements flagged
                    // IsDownload.
                    if (announcement.IsDownload)
                    {
                        var containerRightAnnouncementHeadingImage = new Image
                        {
                            Source = ImageSource.FromFile("downloadfile.png")
                        };
                        containerRightAnnouncementHeading.Children.Add(containerRightAnnouncementHeadingImage);
                    }

                    var containerRightAnnouncementBody = new Label
                    {
                        Text = announcement.Message,
                        LineBreakMode = LineBreakMode.TailTruncation,
                    };
                    containerRightAnnouncement.Children.Add(containerRightAnnouncementHeading);
                    containerRightAnnouncement.Children.Add(containerRightAnnouncementBody);
                    containerAnnouncement.Children.Add(containerLeftAnnouncement);
                    containerAnnouncement.Children.Add(containerRightAnnouncement);
                    // A one-pixel black separator follows each card, so AnnouncementContainer
                    // gains two children for each announcement.
                    AnnouncementContainer.Children.Add(containerAnnouncement);
                    AnnouncementContainer.Children.Add(splitBoxView);

                }
                AnnouncementContainerLoader.IsVisible = true;
                ActivityIndicatorLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                // On any exception the content is shown again, along with any cards added before
                // the failure, and the error is displayed.
                AnnouncementContainerLoader.IsVisible = true;
                ActivityIndicatorLoader.IsVisible = false;
                await DisplayAlert("Error", ex.Message, "Ok");
            }
           

        }

    }

    /// <summary>
    /// The dashboard JSON is deserialized into this type, and only its announcement list is read.
    /// </summary>
    public class ChildrenDashboard
    {
        public List<AnnouncementsModel> AnnouncementList { get; set; }
    }
}
