/*
 * Shows the selected child's achievements, newest first, and lets toolbar items open other pages.
 * Building the page starts the fetch: it copies the child's student ID into the shared session
 * details, sends them as JSON through HttpFactory and binds the returned list to ChildrenList.
 * Each toolbar item's CommandParameter string picks which page to push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Veldevik.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Achievements : ContentPage
	{

		public Achievements()
		{
			InitializeComponent();
			// GetAchievements is async void, so the constructor returns before data arrives; the
			// list fills in later, and any failure shows as an alert.
			GetAchievements();
		}


		private async void GetAchievements()
		{
			try
			{
				// The ID must be set before serializing, because the request sends the whole
				// SessionDetails object.
				SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
				HttpFactory _httpfactory = new HttpFactory();
				List<AchievementsModels> achievements =await _httpfactory.GetDataAsync<List<AchievementsModels>>("PortalAchievementList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
				ChildrenList.ItemsSource = achievements.OrderByDescending(data=>data.Date);
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", ex.Message, "Ok");
			}
		}

		private void ToolbarItem_Clicked(object sender, EventArgs e)
		{
			// A missing or unlisted string parameter reaches the default alert.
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

				// Pushes a new copy of this page, which fetches the list again.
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


				default:
					DisplayAlert("Error", "Invalid Operation", "Ok");
					break;
			}
		}
	}
}
