/*
 * Chooses one of two bound chat templates for each message, going only by the message's IsParent
 * flag.
 */
using Veldevik.Models;
using Xamarin.Forms;

namespace Veldevik
{
    public class ChatDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate IsParent { get; set; }
        public DataTemplate IsTeacher { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The cast needs a PortalParentCommunication item, and that item's own IsTeacher flag
            // is never read here.
            if (((PortalParentCommunication)item).IsParent==false)
            {
                return IsTeacher;
            }
            else
            {
                return IsParent;
            }
        }
    }
}
