/*
 * Lets XAML bindings show images held as byte arrays; a null or non-byte[] value gives no image,
 * and converting back always throws.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Veldevik.Parent.App
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] bytes = value as byte[];
            // The factory makes a fresh stream on every call, so the image can be read again.
            return bytes == null ? null : ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
