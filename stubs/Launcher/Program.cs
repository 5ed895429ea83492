// Stand-in for the phone's user: starts the app's launcher activity on the stand-in phone, prints the
// screen, then reads commands from standard input, one a line, and prints the screen after each:
// tap ID | tap N | tap N ID | type ID TEXT | ok | cancel | swipe | back
using System;

using StandIn;

Environment.SetEnvironmentVariable("GOPRO_ADDRESS", Environment.GetEnvironmentVariable("GOPRO_ADDRESS") ?? "127.5.5.9");
Phone.Launch(typeof(GoProMediaDownload.MainActivity).Assembly);
Console.WriteLine(Phone.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', 3);
    try
    {
        switch (words[0])
        {
            case "tap" when int.TryParse(words[1], out int item):
                Phone.TapItem(item, words.Length > 2 ? words[2] : null);
                break;
            case "tap":
                Phone.Tap(words[1]);
                break;
            case "type":
                Phone.Type(words[1], words.Length > 2 ? words[2] : "");
                break;
            case "ok":
                Phone.Ok();
                break;
            case "cancel":
                Phone.Cancel();
                break;
            case "swipe":
                Phone.Swipe();
                break;
            case "back":
                Phone.Back();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
    Console.WriteLine(Phone.Screen());
}
