// Starts the options menu as Unity would: builds the scene, runs its frames, and passes each typed command on as a click.
using System;

OptionsScene scene = new OptionsScene();
scene.RunFrames();
scene.Print(Console.Out);
string command;
while ((command = Console.ReadLine()) != null)
{
    if (string.IsNullOrWhiteSpace(command))
        continue;
    if (!scene.Run(command))
    {
        Console.WriteLine($"Unknown command: {command}");
        continue;
    }
    scene.RunFrames();
    scene.Print(Console.Out);
}
