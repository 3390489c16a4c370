// The host's part on this machine: the stand-in phone's Init, new App(), the start call; then it
// prints the page the app shows. Set PELVORIO_API, PHONE_ONLINE, PHONE_GPS and PHONE_HOME as needed.
using System;
using System.Linq;
using System.Threading;
using StandInPhone;
using Xamarin.Forms;

Phone.Init();
var app = new PelvoRio.App();
Phone.Start(app);
Phone.PumpUntil(() => false, 1500);

var shown = Phone.TopPage();
var path = shown.GetType().Name;
for (var page = shown; page is IPageContainer<Page> container && container.CurrentPage != null; page = container.CurrentPage)
{
    path += " > " + container.CurrentPage.GetType().Name;
}
Console.WriteLine("shown: " + path);
foreach (var label in Phone.ShownPage().Descendants().OfType<Label>().Where(label => label.IsVisible && !string.IsNullOrWhiteSpace(label.Text)).Take(10))
{
    Console.WriteLine("  label: " + label.Text);
}
