// Reads one command a line until the input ends or the win scene loads; README.md lists them.
Editor.Start();
string line;
while (!Editor.ended && (line = Console.ReadLine()) != null)
{
    Editor.Command(line);
}
