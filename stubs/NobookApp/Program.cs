// Stand-in for the vendor's simulation-lab programs of the toolbox's 仿真实验 (NobookApp.wl, .hx, .Czsw, .Gzsw,
// .xxkx: outside programs that are not rebuilt here). One program serves all five names: the server replacement
// hands it out zipped under each name (tools/<name>.zip). It shows a blank window titled with its own name and
// the arguments it was given.
using System;
using System.IO;
using System.Windows.Forms;

namespace NobookApp
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new Form { Text = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + " " + string.Join(" ", args) });
        }
    }
}
