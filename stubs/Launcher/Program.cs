// The host's part: plays the phone. Starts the app's MainLauncher activity, then runs one command
// a line from stdin, each a call of Phone: click ID, touch ID X Y, menu ID, choose N, ok,
// pick FILE (pick alone cancels), back, show, save ID FILE.png, quit (also at end of input).
using System;
using System.Globalization;
using System.Reflection;
using Android;

Phone.Start(Assembly.Load("PimpMyBand"));
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 2);
    var rest = words.Length > 1 ? words[1].Trim() : null;
    var parts = rest?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words[0])
        {
            case "": break;
            case "click": Phone.Click(rest); break;
            case "touch": Phone.Touch(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)); break;
            case "menu": Phone.Menu(rest); break;
            case "choose": Phone.Choose(int.Parse(rest)); break;
            case "ok": Phone.Ok(); break;
            case "pick": Phone.Pick(rest); break;
            case "back": Phone.Back(); break;
            case "show": Console.Write(Phone.Screen()); break;
            case "save": Phone.Save(parts[0], parts[1]); break;
            case "quit": Phone.Quit(); return;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
Phone.Quit();
