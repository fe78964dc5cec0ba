// Part of the school server stand-in: the gallery's albums and items, and the media files
// (thumbs, videos, album pages) it serves at /media/NAME.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace VeldevikService
{
    public partial class SchoolServer
    {
        void RegisterGallery()
        {
            targets["PortalImageGalleryList"] = c => Albums(c, "IsImageGallery");
            targets["PortalVideoGalleryList"] = c => Albums(c, "IsVideoGallery");
            targets["PortalGalleryList"] = c => new JArray(Where("GalleryItems", ("GalleryID", c.Param["GalleryID"])).Select((item, counter) => new JObject
            {
                ["ID"] = item["ID"],
                ["Image"] = item["Image"],
                ["Thumb"] = Media(item["Thumb"]),
                ["Path"] = Media(item["Path"]),
                ["Counter"] = counter
            }));
            app.MapGet("/media/{name}", (string name) =>
            {
                JObject file;
                lock (gate) file = Where("Media", ("Name", name)).FirstOrDefault();
                return file == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String((string)file["Content"]), (string)file["Type"]);
            });
        }

        /// <summary>The albums of the child's grade level (and those for every grade) of one kind.</summary>
        JArray Albums(Call c, string kind) => new JArray(Table("Albums").Cast<JObject>()
            .Where(a => (bool?)a[kind] == true && Same(a["SchoolYearID"], c.Param["SchoolYearID"])
                && ((bool?)a["IsGradeLevelDependent"] != true || Same(a["GradeLevelID"], c.Param["GradeLevelID"])))
            .Select(a => { var album = (JObject)a.DeepClone(); album["GalleryPath"] = Media(a["GalleryPath"]); return album; }));

        /// <summary>A media file's name, as its address on this server.</summary>
        JToken Media(JToken name) => string.IsNullOrEmpty((string)name) ? name : Url + "/media/" + name;
    }
}
