// Stand-in for Forms' Android renderer (Xamarin.Forms.Platform.Android), which can't be had here:
// the activity base, renderers and Forms.Init that the Droid head calls.
using System;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>Made for each Entry shown; its Control is the native edit box.</summary>
    public class EntryRenderer
    {
        public Entry Element { get; private set; }

        public EditText Control { get; } = new EditText();

        public void SetElement(Entry element)
        {
            Entry old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<Entry>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Entry> e) { }
    }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}
