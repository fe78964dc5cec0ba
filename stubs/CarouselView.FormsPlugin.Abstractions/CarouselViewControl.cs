// Stand-in for the CarouselView.FormsPlugin package (not served here): CarouselViewControl hands
// on to Forms' own CarouselView for its items, template and position, and raises the plug-in's
// PositionSelected and Scrolled events, and its PositionSelectedCommand, when the position changes.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class ScrolledEventArgs : EventArgs
    {
        public double NewValue { get; set; }
    }

    public class CarouselViewControl : Xamarin.Forms.CarouselView
    {
        public static readonly BindableProperty ShowArrowsProperty =
            BindableProperty.Create(nameof(ShowArrows), typeof(bool), typeof(CarouselViewControl), false);

        public static readonly BindableProperty PositionSelectedCommandProperty =
            BindableProperty.Create(nameof(PositionSelectedCommand), typeof(ICommand), typeof(CarouselViewControl));

        /// <summary>
        /// Only stored: nothing here draws arrows, unlike the plug-in.
        /// </summary>
        public bool ShowArrows
        {
            get { return (bool)GetValue(ShowArrowsProperty); }
            set { SetValue(ShowArrowsProperty, value); }
        }

        public ICommand PositionSelectedCommand
        {
            get { return (ICommand)GetValue(PositionSelectedCommandProperty); }
            set { SetValue(PositionSelectedCommandProperty, value); }
        }

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public new event EventHandler<ScrolledEventArgs> Scrolled;

        public CarouselViewControl()
        {
            PositionChanged += (sender, e) =>
            {
                // Fires once per position change with a fixed 100, whereas the plug-in raises
                // Scrolled while scrolling, with the percentage reached.
                Scrolled?.Invoke(this, new ScrolledEventArgs { NewValue = 100 });
                PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = e.CurrentPosition });
                if (PositionSelectedCommand?.CanExecute(e.CurrentPosition) == true)
                    PositionSelectedCommand.Execute(e.CurrentPosition);
            };
        }
    }
}
