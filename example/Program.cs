using System;
using System.IO;
using BRITEREX.ModelEx;
using Microsoft.DirectX.Direct3D;

namespace BRITEREX.ModelEx.Example
{
    /// <summary>
    /// Loads an image file as a texture and saves it as PNG in another folder.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Takes the image file and the output folder.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: Example.exe IMAGE FOLDER");
                return 1;
            }

            Device device = new Device();
            ExtendedTexture texture = new ExtendedTexture();
            texture.FileName = Path.GetFileName(args[0]);
            bool loaded = texture.Load(device, Path.GetDirectoryName(Path.GetFullPath(args[0])));
            Console.WriteLine("Load " + texture.FullPath + ": " + loaded);
            bool saved = texture.Save(device, args[1]);
            Console.WriteLine("Save " + texture.FullPath + ": " + saved);
            return loaded && saved ? 0 : 1;
        }
    }
}
