/*
 * Converts strings to image sources: absolute URIs whose scheme is not file load remotely, and
 * every other string is read as a file path.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace priroVel.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override bool CanConvertFrom(Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(CultureInfo culture, object value)
        {
            // Null input yields a null source rather than an error.
            if (value == null)
            {
                return null;
            }

            var s = value as string;
            if (s != null)
            {
                Uri uri;
                // A relative name such as icon.png fails the absolute parse, and a file-scheme URI
                // fails the scheme check, so both fall through to FromFile.
                if (Uri.TryCreate(s, UriKind.Absolute, out uri) && uri.Scheme != "file")
                {
                    return ImageSource.FromUri(uri);
                }

                return ImageSource.FromFile(s);
            }

            // Any non-string input throws.
            throw new InvalidOperationException(String.Format("Conversion failed: \"{0}\" into {1}", value, typeof(ImageSource)));
        }
    }
}
