// Stand-in for Stormlion.PhotoBrowser: shows the photos, each with its title, on a page of their own.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Stormlion.PhotoBrowser
{
    public class Photo
    {
        public string URL { get; set; }
        public string Title { get; set; }
    }

    public class PhotoBrowser
    {
        public List<Photo> Photos { get; set; }
        public Action<int> ActionButtonPressed { get; set; }
        public Action<int> DidDisplayPhoto { get; set; }
        public Color BackgroundColor { get; set; }
        public int Android_ContainerPaddingPx { get; set; }
        public bool iOS_ZoomPhotosToFill { get; set; }
        public bool EnableGrid { get; set; }

        public void Show()
        {
            var list = new StackLayout { Padding = Android_ContainerPaddingPx };
            for (int i = 0; i < Photos.Count; i++)
            {
                int index = i;
                list.Children.Add(new Image { Source = Photos[i].URL });
                list.Children.Add(new Label { Text = Photos[i].Title, TextColor = Color.White });
                list.Children.Add(new Button { Text = "Share", Command = new Command(() => ActionButtonPressed?.Invoke(index)) });
                // Fires for every photo while the page is built, not as each comes into view;
                // EnableGrid and iOS_ZoomPhotosToFill are ignored.
                DidDisplayPhoto?.Invoke(i);
            }
            var page = new ContentPage { Title = "Photos", BackgroundColor = BackgroundColor, Content = new ScrollView { Content = list } };
            page.ToolbarItems.Add(new ToolbarItem { Text = "Close", Command = new Command(() => page.Navigation.PopModalAsync()) });
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushModalAsync(page));
        }
    }
}
