/*
 * Describes one menu entry: its id, title, icon file path and the page type it opens.
 */
using System;

namespace Veldevik.Parent
{
    public class ParentMasterDetailPageMenuItem
    {
        public ParentMasterDetailPageMenuItem()
        {
            // Items created without a TargetType fall back to the detail page.
            TargetType = typeof(ParentMasterDetailPageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }

        public string IconPath { get; set; }

        public Type TargetType { get; set; }
    }
}
