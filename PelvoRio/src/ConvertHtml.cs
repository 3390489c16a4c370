/*
 * Value converters that turn HTML strings from news and offer bindings into what the views
 * display. NewsImageConverter and NewsConentConverter split one news fragment the same way. Each
 * searches only the document's top-level nodes for the first img. The first converter shows that
 * image alone in a web view source, and the second returns the HTML without it.
 * OfferContentConverter strips images and "claim now" text from offer HTML, and
 * OffersImageConveter wraps an image URL in a page sized for the device. Every ConvertBack returns
 * its input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using HtmlAgilityPack;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Produces an HtmlWebViewSource holding either the first top-level img scaled into a 100 by
    /// 100 box, or the whole fragment when there is no such img.
    /// </summary>
    public class NewsImageConverter : IValueConverter
    {
        public NewsImageConverter()
        {
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // NewsPage sets Content to null and back to redraw a row, so null must pass through.
            if (value == null)
            {
                return null;
            }
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(value.ToString());
            HtmlAgilityPack.HtmlNode image = null;
            // Only direct children of the document node are checked. An img nested in a p or div
            // is not found, so the fragment falls through and is shown whole.
            foreach (var node in doc.DocumentNode.ChildNodes)
            {
                if (node.Name == "img")
                {
                    image = node;
                    break;
                }
            }
            if (image != null)
            {
                // The image node was captured first. Clearing the document detaches it along with
                // everything else, and it is appended back below as the only node.
                doc.DocumentNode.RemoveAllChildren();
                // Fixed width, height and sizes are dropped so that the max-width and max-height
                // style added next makes the image fit its container.
                if (image.Attributes["width"] != null)
                {
                    image.Attributes.Remove("width");
                }
                image.Attributes.Remove("sizes");
                if (image.Attributes["height"] != null)
                {
                    image.Attributes.Remove("height");
                }
                image.Attributes.Add("style", "max-width: 100%;max-height: 100%;");
                doc.DocumentNode.AppendChild(image);
                // The 100px square div sets the display box, and the transparent body lets the row
                // background show around the image.
                string imghtml = "<html><body style=\"background-color: transparent;margin: auto;\"><div style= \"width: 100px;height: 100px;text-align: center;\">" + doc.DocumentNode.OuterHtml + "</div></body></html>";
                return new HtmlWebViewSource
                {
                    Html = imghtml
                };
            }
            return new HtmlWebViewSource { Html = value.ToString() };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }


    /// <summary>
    /// Wraps an image URL string in an HTML page whose div is 100 wide, or 150 on tablets. The
    /// result is a plain string, not a web view source.
    /// </summary>
    public class OffersImageConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is string)
            {
                string size = "100";
                if(Device.Idiom == (TargetIdiom.Tablet))
                {
                    size = "150";
                }
                string html = value.ToString();
                html = "<html><body style=\"background-color: green;\"><div style=\"font-family:helvetica neue;font-size:14px;color:#999999;background-color=transparent;width="+size+";height="+size+"\"><img src=\"" + html + "\"/></div></body></html>";
                return html;
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Counterpart of NewsImageConverter that removes the same first top-level img so the text
    /// shows without it. For example, "&lt;img src=a&gt;&lt;p&gt;x&lt;/p&gt;" gives
    /// "&lt;p&gt;x&lt;/p&gt;".
    /// </summary>
    public class NewsConentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return value;
            }
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(value.ToString());
            HtmlAgilityPack.HtmlNode image = null;
            foreach (var node in doc.DocumentNode.ChildNodes)
            {
                if (node.Name == "img")
                {
                    image = node;
                    break;
                }
            }
            if (image != null)
            {
                doc.DocumentNode.RemoveChild(image);
            }
            return doc.DocumentNode.OuterHtml;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }


    public class OfferContentConverter : IValueConverter
    {
        public OfferContentConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through, as in the news converters.
            if (value == null)
            {
                return null;
            }
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(value.ToString());
            // The search covers two levels only: top-level nodes and their direct children.
            // Anything deeper is left untouched.
            foreach (var node in doc.DocumentNode.ChildNodes)
            {
                if (node.Name == "img")
                {
                    // RemoveAll clears the node's children and attributes. The img element stays
                    // in the output but loses its src, so it shows nothing.
                    node.RemoveAll();
                }
                else if (node.HasChildNodes)
                {
                    foreach (var item in node.ChildNodes)
                    {
                        if (item.Name == "img")
                        {
                            item.RemoveAll();
                        }
                        else if (item.Name == "p" || item.Name == "a")
                        {
                            // The text is lowercased and spaces are removed, so "Claim Now" and
                            // "CLAIM NOW" both become "claimnow". Tabs or newlines are kept and
                            // prevent the match.
                            var s = item.InnerText.ToLower().Replace(" ", "");
                            if (s == "claimnow")
                            {
                                item.RemoveAll();
                            }
                        }
                    }
                }
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Variant of the cleaning in Convert that empties every a and img child, whatever its
        /// text.
        /// </summary>
        string ConvertHtml(string htmlstr)
        {
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlstr.ToString());
            foreach (var node in doc.DocumentNode.ChildNodes)
            {
                if (node.Name == "img")
                {
                    node.RemoveAll();
                }
                else if (node.HasChildNodes)
                {
                    foreach (var item in node.ChildNodes)
                    {
                        if (item.Name == "a" || item.Name == "img")
                        {
                            item.RemoveAll();
                        }
                        else
                        {
                            var s = item.InnerText.ToLower();
                        }
                    }
                }
                else if (node.Name == "#text")
                {
                    continue;
                }
                continue;
            }
            return doc.DocumentNode.OuterHtml;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
