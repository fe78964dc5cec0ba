/*
 * Parent dashboard page that fetches the logged-in parent's children from a remote service and
 * builds one tappable row per child inside ChildContainer. The constructor shows DashboardLoader
 * and hides DashboardContainer, then starts GetChildren. GetChildren swaps the two back when it
 * finishes, whether or not the request succeeded. Tapping a row copies that child into the static
 * SelectedChildData and pushes ChildDetails. Other handlers push other pages, show announcement
 * alerts, or switch Layout between horizontal and vertical when the page size changes.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParentMasterDetailPageDetail : ContentPage
    {
        ObservableCollection<ChildrenDetails> children = new ObservableCollection<ChildrenDetails>();
        string[] color = new string[] { "#B0DE09", "#DD6800", "#BF414F", "#049094", "#223A75", "#CC900C", "#D5B417", "#00A9C9" };
        public ParentMasterDetailPageDetail()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            SchoolImage.Source = Configuration.SCHOOL_ICON;
            DashboardContainer.IsVisible = false;
            DashboardLoader.IsVisible = true;
            // SelectedChildData.SessionDetails must already be set before this page is
            // constructed, because it is dereferenced here without a check.
            loginUserName.Text = "Welcome, " + SelectedChildData.SessionDetails.LoginUserName + "!";
            // GetChildren is async void and is not awaited, so the constructor returns at once and
            // the loader stays visible until the request completes.
            GetChildren();
        }
    
        protected override void OnAppearing()
        {
        }


        private async void GetChildren()
        {
            try
            {
                HttpFactory httpFactory = new HttpFactory();
                // The whole session object is serialized to JSON and sent along with the three
                // string arguments; the reply is requested as a list of ChildrenDetails.
                var response = await httpFactory.GetDataAsync<List<ChildrenDetails>>("ChildrenDetailList", "LoginSessionDetails",
                                                 "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                // A null response makes this loop throw, and the outer catch turns that into an
                // error alert.
                foreach(var child in response)
                {
                    if (child.Picture != null)
                    {
                        // The bytes are copied into a local so the lambda captures this child's
                        // array. FromStream calls the factory each time the image loads, so every
                        // load reads from a fresh MemoryStream.
                        var picture = child.Picture;
                        child.ChildImage = ImageSource.FromStream(() => new System.IO.MemoryStream(picture));
                    }
                    else
                    {
                        // Children without a picture get the bundled student.png placeholder
                        // instead.
                        child.ChildImage = ImageSource.FromFile("student.png");
                    }
                }
                // Rows appear in ascending DOB order, so earlier dates come first. OrderBy is
                // stable, so children with equal DOB keep the server's order.
                var sortedChildren = response.OrderBy(c => c.DOB).ToList();

                // Clearing first means a repeated call replaces the rows rather than appending
                // duplicates.
                ChildContainer.Children.Clear();
                foreach (var childItem in sortedChildren)
                {
                    TapGestureRecognizer childTapGesture = new TapGestureRecognizer();
                    childTapGesture.Tapped += (s, e) =>
                    {
                        try
                        {

                            // Parameter is the CommandParameter assigned below, so each recognizer
                            // hands back its own childItem rather than relying on the loop
                            // variable.
                            var child = (e as TappedEventArgs).Parameter as ChildrenDetails;
                            if (child != null)
                            {
                                // These values are written into shared static state. Any later
                                // request that serializes SessionDetails, such as GetChildren or
                                // GetFoodItemList, then carries this child's school year, school
                                // and student ids.
                                SelectedChildData.SelectedChild = child;
                                SelectedChildData.ChildImage = child.ChildImage;
                                SelectedChildData.SessionDetails.SchoolYearID = child.SchoolYearID;
                                SelectedChildData.SessionDetails.SchoolID = child.SchoolID;
                                SelectedChildData.SessionDetails.ActiveStudentId = child.StudentID;
                                SelectedChildData.SessionDetails.SchoolName = child.PrimarySchool;
                                Navigation.PushAsync(new ChildDetails());
                            }

                        }
                        catch (Exception)
                        {

                        }
                    };

                    
                    var rowFrame = new Frame
                    {
                        BackgroundColor = Color.AliceBlue,
                        Margin = new Thickness(0),
                        Padding = new Thickness(5),
                        CornerRadius = 0
                    };
                    // The recognizer must carry the child here, or the Tapped handler's cast
                    // yields null and the tap does nothing.
                    childTapGesture.CommandParameter = childItem;
             


                    // The grid gets two columns, but the second has width 0, so secondColumn takes
                    // no space and the child details fill the row.
                    var contentGrid = new Grid
                    {
                        GestureRecognizers = { childTapGesture },
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                 
                    };
                    contentGrid.RowDefinitions.Add(new RowDefinition { });
                    contentGrid.ColumnDefinitions.Add(new ColumnDefinition { });
                    var secondColumnDefinition = new ColumnDefinition { };
                    secondColumnDefinition.Width = new GridLength(0);
                    contentGrid.ColumnDefinitions.Add(secondColumnDefinition);

                    var childDetailsStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        BackgroundColor = Color.AliceBlue
                    };

                    // This is a fixed 60 by 60 thumbnail, with a 5-unit gap on its right before
                    // the text.
                    var childImage = new Image
                    {

                        HeightRequest = 60,
                        WidthRequest = 60,
                        Source = childItem.ChildImage,
                        Margin = new Thickness(0,0,5,0)
                    };

                    // The name block expands horizontally and is centred vertically beside the
                    // thumbnail.
                    var childNameStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Start, true),
                        VerticalOptions = new LayoutOptions(LayoutAlignment.Center, true)
                    };

                    // The name, grade/section and school labels each truncate at the tail, which
                    // keeps every row to one line per field.
                    var childName = new Label
                    {
                        FontSize = 20,
                        Text = childItem.StudentName,
                        LineBreakMode = LineBreakMode.TailTruncation
                    };

                    var childDetail = new Label
                    {
                        FontSize = 15,
                        Text = childItem.GradeSection,
                        TextColor = Color.Gray,
                        LineBreakMode = LineBreakMode.TailTruncation
                    };

                    var childSchoolName = new Label
                    {
                        FontSize = 15,
                        Text = childItem.PrimarySchool,
                        TextColor = Color.Gray,
                        LineBreakMode = LineBreakMode.TailTruncation
                       };

                    childNameStackLayout.Children.Add(childName);
                    childNameStackLayout.Children.Add(childDetail);
                    childNameStackLayout.Children.Add(childSchoolName);

                    childDetailsStackLayout.Children.Add(childImage);
                    childDetailsStackLayout.Children.Add(childNameStackLayout);

                    StackLayout secondColumn = new StackLayout
                    {
                        VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true)
                    };

                    // The arguments are column then row, so the details go in column 0 and the
                    // empty stack goes in the zero-width column 1.
                    contentGrid.Children.Add(childDetailsStackLayout, 0, 0);
                    contentGrid.Children.Add(secondColumn, 1, 0);

                    rowFrame.Content = contentGrid;

                    ChildContainer.Children.Add(rowFrame);
                }

                // The container is revealed only after every row has been added.
                DashboardContainer.IsVisible = true;
                DashboardLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                // The loader is hidden on failure too, so the page is not left spinning, and the
                // exception message is shown to the user.
                DashboardContainer.IsVisible = true;
                DashboardLoader.IsVisible = false;
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
        /// <summary>
        /// This method fetches the list named PortalAnnouncementList using the same session
        /// payload. For each FoodItemsModel it builds a white horizontal row: a 3-unit accent bar
        /// followed by a bold, truncated heading and a truncated message. Tapping a row shows an
        /// alert with that item's full heading and message.
        /// </summary>
        private async void GetFoodItemList()
        {
            try
            {
                HttpFactory httpFactory = new HttpFactory();
              var response = await  httpFactory.GetDataAsync<List<FoodItemsModel>>("PortalAnnouncementList", "LoginSessionDetails",
                                                 "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                
                foreach (var food in response)
                {
                    TapGestureRecognizer itemTapGesture = new TapGestureRecognizer();
                    itemTapGesture.Tapped += (s, e) =>
                    {
                        try
                        {

                            var foodItem = (e as TappedEventArgs).Parameter as FoodItemsModel;
                            if (foodItem != null)
                            {
                             
                                DisplayAlert(foodItem.Heading, foodItem.Message, "Ok");
                            }

                        }
                        catch (Exception)
                        {

                        }
                    };
                    // As with the child rows, the tapped item comes back through this
                    // CommandParameter.
                    itemTapGesture.CommandParameter = food;
                    var flowItemGrid = new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Orientation = StackOrientation.Horizontal,
                        GestureRecognizers =
                        {
                              itemTapGesture
                        },
                    };

                    var greySpanningBoxView = new BoxView
                    {
                        WidthRequest = 3,
                        BackgroundColor = Color.FromHex("#FF317D"),
                    };

                    var boxDetailsStackLayout = new StackLayout();

                    var heading = new Label
                    {
                        Text = food.Heading,
                        FontAttributes=FontAttributes.Bold,
                        LineBreakMode = LineBreakMode.TailTruncation
                    };

                    var message = new Label
                    {
                        Text = food.Message,
                        LineBreakMode = LineBreakMode.TailTruncation
                    };

                    boxDetailsStackLayout.Children.Add(heading);
                    boxDetailsStackLayout.Children.Add(message);


                    flowItemGrid.Children.Add(greySpanningBoxView);
                    flowItemGrid.Children.Add(boxDetailsStackLayout);

                }
                    


            }
            catch (Exception)
            {

               
            }
        }
        /// <summary>
        /// This opens ChildDetails for whatever SelectedChildData currently holds, without changing
        /// it.
        /// </summary>
        private void Navigation_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new ChildDetails());
            }
            catch(Exception)
            {

            }
        }

        private void Item_Clicked(object sender, EventArgs e)
        {
            
        }

        private void MasterDetailPage_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // The page counts as landscape only when it is wider than it is tall. For example,
                // 800 wide by 400 high gives isLand true and a horizontal Layout, while a square
                // page stays vertical.
                bool isLand = Height < Width;
                Layout.Orientation = isLand ? StackOrientation.Horizontal : StackOrientation.Vertical;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Unlike the row tap handler, this path sets only SelectedChild and ChildImage. The school
        /// and student ids in SessionDetails are left as they were.
        /// </summary>
        private void Child_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as ChildrenDetails;

                // Setting SelectedItem to null raises this event again with a null item. This
                // check makes that second call do nothing, and the clearing lets the same child be
                // selected again.
                if (item != null)
                {
                    SelectedChildData.SelectedChild = item;
                    SelectedChildData.ChildImage = item.ChildImage;
                    ((ListView)sender).SelectedItem = null;
                    Navigation.PushAsync(new ChildDetails());
                }
            }
            catch (Exception)
            {

            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Tapping the gallery element opens the image gallery list page.
                Navigation.PushAsync(new ImageGalleryList());
            }
            catch (Exception)
            {

            }
        }

        private void Announcements_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as AnnouncementsModel;

                if (item != null)
                {
                    // The selected announcement is shown in an alert, then the selection is
                    // cleared. As in Child_Selected, the null check absorbs the event that
                    // clearing raises.
                    DisplayAlert(item.Heading, item.Message, "Ok");
                    ((ListView)sender).SelectedItem = null;
                }
            }
            catch (Exception)
            {

            }
        }

        private void Complaints_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The complaints tap opens the Communication page.
                Navigation.PushAsync(new Communication());
            }
            catch (Exception)
            {

            }
        }
    }
}
