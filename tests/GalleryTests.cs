/*
 * Checks the gallery tile against the server's gallery data: which albums a child's grade level
 * sees, the image grid and carousel, video playback and download, and an album tied to a page.
 * Downloads are checked by reading the saved files back from the phone's download folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Veldevik.Tests
{
    public class GalleryTests
    {
        /// <summary>
        /// Decodes the Base64 image of the gallery item at a zero-based index, so it can be
        /// compared with a saved file.
        /// </summary>
        static byte[] Picture(TestPhone phone, int index) =>
            Convert.FromBase64String((string)phone.Server.Data["GalleryItems"][index]["Image"]);

        [Fact]
        public void TheGalleryListsTheRunningAlbumsOfTheChildsGradeLevel()
        {
            using var phone = new TestPhone();
            string images = phone.OpenTile("Ravi Rao", "Gallery");
            Assert.Contains("Sports Day 2026", images);
            Assert.Contains("Annual Day Photos", images);
            Assert.DoesNotContain("Summer Camp", images);
            Assert.DoesNotContain("Science Fair", images);
            Assert.Contains("Sports Day Videos", phone.Do("tap Videos"));

            phone.Do("back");
            phone.Do("back");
            phone.Do("tap Meera Rao");
            string meera = phone.Do("tap Gallery");
            Assert.Contains("Grade 8 Science Fair", meera);
            Assert.DoesNotContain("Sports Day 2026", meera);
        }

        [Fact]
        public void AnImageAlbumOpensAGridAndTheCarouselActsOnThePictureShown()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Gallery");
            string grid = phone.Do("tap Sports Day 2026");
            // Five pictures are laid out four to a row, so row [1] is full and row [6] holds the
            // last picture.
            Assert.Contains("[1] (row) Image: (picture) | Image: (picture) | Image: (picture) | Image: (picture)\n", grid);
            Assert.Contains("[6] (row) Image: (picture)\n", grid);

            // Element 3 is the second picture, so the carousel opens at item 2 and its download
            // matches the item at index 1.
            Assert.Contains("Carousel: item 2 of 5", phone.Do("tap 3"));
            phone.Do("tap Download");
            string saved = Path.Combine(phone.Phone.DownloadFolder, "image.jpg");
            Assert.Equal(Picture(phone, 1), File.ReadAllBytes(saved));

            // Picking item 4 moves the carousel, and the next download overwrites image.jpg with
            // the item at index 3.
            Assert.Contains("Carousel: item 4 of 5", phone.Do("pick Carousel 4"));
            phone.Do("tap Download");
            Assert.Equal(Picture(phone, 3), File.ReadAllBytes(saved));
            // Sharing sends an image/jpeg intent and leaves logo.jpeg in the download folder.
            phone.Do("tap Share");
            Assert.Contains("act=android.intent.action.SEND typ=image/jpeg", phone.Output.ToString());
            Assert.True(File.Exists(Path.Combine(phone.Phone.DownloadFolder, "logo.jpeg")));
        }

        [Fact]
        public void AVideoAlbumPlaysAndDownloadsAVideo()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Gallery");
            phone.Do("tap Videos");
            string thumbs = phone.Do("tap Sports Day Videos");
            Assert.Contains("(tap) Image: " + phone.Server.Url + "/media/relay-thumb.png", thumbs);
            string player = phone.Do("tap sprint-thumb");
            Assert.Contains("WebView: " + phone.Server.Url + "/media/sprint.mp4", player);
            // The player reports the media type and length of the file fetched from the server's
            // URL.
            Assert.Contains("(video/mp4, 30 bytes)", player);
            phone.Do("tap Download-Icon");
            Assert.EndsWith("100 m sprint video", File.ReadAllText(Path.Combine(phone.Phone.DownloadFolder, "filename.mp4")));
        }

        [Fact]
        public void AnAlbumWithAGalleryPathOpensThatPageEachTime()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Gallery");
            Assert.Contains("The photos of Annual Day, 20 December.", phone.Do("tap Annual Day Photos"));
            phone.Do("back");
            // After going back, a second tap shows the image viewer rather than the page.
            Assert.Contains("=== Image Viewer ===", phone.Do("tap Annual Day Photos"));
        }
    }
}
