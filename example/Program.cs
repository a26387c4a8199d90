/*
 * Builds a scene from LEVEL and on|off, printing each remaining argument's Step result.
 */
using System;
using System.Linq;

if (args.Length < 2)
{
    Console.WriteLine("usage: Example LEVEL on|off [ZONE | SECONDS]...");
    return 1;
}
var scene = new CarWashScene(args[0], args[1] == "on");
foreach (var step in args.Skip(2))
{
    Console.WriteLine(scene.Step(step));
}
return 0;
