// The host: CHALLENGE MODE DIFFICULTY as the Main menu leaves them, then one command a line on
// standard input (see Host.Command); at the end, what PlayerPrefs holds.
using System;
using UnityEngine;

if (args.Length != 3 || !int.TryParse(args[0], out int challenge) || challenge < 4 || challenge > 6)
{
    Console.WriteLine("usage: dotnet run --project example -- 4|5|6 Challenge|Endness Easy|Normal|Hard");
    return 1;
}

Host.Load(challenge, args[1], args[2]);
Console.WriteLine(Host.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0)
    {
        Console.WriteLine(Host.Command(line));
    }
}
foreach (var saved in PlayerPrefs.Saved)
{
    Console.WriteLine("PlayerPrefs " + saved.Key + " = " + saved.Value);
}
return 0;
