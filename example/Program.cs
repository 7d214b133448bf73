// The example host: plays the host's part for the plug-in, with the stand-in in stubs/.
// Usage: ExampleHost.exe <definition file> [--no-window]
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        // With no definition path, the host prints its usage and exits with code 1 before loading
        // anything.
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: ExampleHost.exe <definition file> [--no-window]");
            return 1;
        }
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        // The plug-in assembly is loaded from the executable's own folder, so it has to sit beside
        // the host.
        Instances.ComponentServer.LoadExternalAssembly(Path.Combine(folder, "MetaHopper.dll"));

        var editor = new GH_DocumentEditor();
        var io = new GH_DocumentIO();
        if (!io.Open(args[0]))
        {
            Console.Error.WriteLine("could not open " + args[0]);
            return 1;
        }
        // Attaching the opened document to the active canvas lets code that reads
        // Instances.ActiveCanvas.Document, such as LabelGroups, reach it.
        Instances.ActiveCanvas.Document = io.Document;
        io.Document.NewSolution(true);

        // Prints one line per output of each component, as "Component.Output: values", with null
        // items kept and shown as <null>; free-standing parameters are not listed.
        foreach (var component in io.Document.Objects.OfType<IGH_Component>())
            foreach (var output in component.Params.Output)
                Console.WriteLine("{0}.{1}: {2}", component.NickName, output.NickName,
                    string.Join(", ", output.VolatileData.AllData(false).Select(g => g == null ? "<null>" : g.ToString())));

        // The editor window is shown unless --no-window is given, so batch runs end straight after
        // printing.
        if (!args.Contains("--no-window"))
            Application.Run(editor);
        return 0;
    }
}
