// Example host of the phone app, in place of a phone: starts the stand-in platform, creates the
// app (which navigates to its first page) and prints the page shown. With a username and password
// as arguments it signs in through the login page's command, against the server of the Local
// environment (start the stand-in server first).
using System;
using System.Threading.Tasks;
using LiveCapture;
using LiveCapture.StandIns;
using Xamarin.Forms;

PhonePlatform.Start();
var app = new App();
Console.WriteLine($"Page: {app.MainPage.GetType().Name}");
if (args.Length == 2)
{
    dynamic login = app.MainPage.BindingContext;
    login.Username = args[0];
    login.Password = args[1];
    var firstPage = app.MainPage;
    login.LoginAsyncCommand.Execute();
    for (var i = 0; i < 100 && app.MainPage == firstPage; i++) await Task.Delay(100);
    Console.WriteLine($"Page: {app.MainPage.GetType().Name}");
}
foreach (var alert in PhonePlatform.Alerts) Console.WriteLine($"Alert: {alert}");
