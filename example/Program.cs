// The start: one command a line, typed or piped, with the frame ending after each line.
using System;
using System.Globalization;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
var session = new Session(Console.Out);
string line;
while ((line = Console.ReadLine()) != null && session.Run(line))
{
}
