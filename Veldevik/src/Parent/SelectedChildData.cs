/*
 * Static properties hold the session, the chosen child, its image and an active flag, shared
 * across the whole app process.
 */
using Veldevik.Models;
using Xamarin.Forms;

namespace Veldevik.Parent
{
    public static class SelectedChildData
    {
        public static LoginSessionDetails SessionDetails { get; set; }
        public static ChildrenDetails SelectedChild { get; set; }
        public static ImageSource ChildImage { get; set; }
        public static bool ActiveSession { get; set; }
    }
}
