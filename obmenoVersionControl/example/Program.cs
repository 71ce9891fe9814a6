// The library's example: "publish" builds the sample list, saves it locally and uploads it to the
// version server; "check <product> <version> [swpv]" prints what the update check answers.
using System;
using obmeno.VersionControl;

namespace obmeno.VersionControl.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "publish")
            {
                CL_Check.CheckFolderStructur();
                VersionControl_XML clVC = new VersionControl_XML();
                clVC.CreateMusterDaten();
                clVC.SaveXmlLokal();
                clVC.Upload_XML_From_FTP();
                Console.WriteLine("published " + clVC.FullFileNameLokal);
                return 0;
            }
            if ((args.Length == 3 || args.Length == 4) && args[0] == "check")
            {
                bool bSWPV = args.Length == 4 && args[3] == "swpv";
                bool bNew = CL_Check.NewVersion(new Produkt { Name = args[1] }, args[2], bSWPV);
                Console.WriteLine(args[1] + " " + args[2] + (bNew ? ": a newer version exists" : ": no newer version"));
                return 0;
            }
            Console.Error.WriteLine("usage: publish | check <product> <version> [swpv]");
            return 2;
        }
    }
}
