// Stand-in for the hand-held: reads one command a line from standard input and prints the screen
// after each. Options: --action, --category, --extra set the scanner profile (default bc/cat/data).
using Device;

var phone = new Phone();
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--action": phone.ScanAction = args[i + 1]; break;
        case "--category": phone.ScanCategory = args[i + 1]; break;
        case "--extra": phone.ScanExtra = args[i + 1]; break;
    }
}
try
{
    phone.Start();
    Console.WriteLine(phone.Screen());
    string line;
    while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    {
        Console.WriteLine("> " + line);
        try
        {
            Console.WriteLine(phone.Do(line));
        }
        catch (ArgumentException ex)
        {
            Console.WriteLine("? " + ex.Message);
        }
    }
    return 0;
}
catch (Exception ex)
{
    Console.WriteLine("The app has ended: " + (ex.InnerException ?? ex));
    return 1;
}
