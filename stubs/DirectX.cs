// A stand-in for Managed DirectX (Direct3D 9), which runs only on Windows and no registry serves.
// It holds just the members that src/ExtendedTexture.cs calls. A texture keeps its level 0 as
// 32-bit ARGB pixels in memory that it owns, rows of Width * 4 bytes, as System.Drawing lays
// out Format32bppArgb; nothing is drawn and no device is used.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX
{
    /// <summary>
    /// The pixels of a locked texture level.
    /// </summary>
    public class GraphicsStream
    {
        /// <summary>
        /// The address of the locked pixels.
        /// </summary>
        public IntPtr InternalData;
    }
}

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// The device that textures are loaded with.
    /// </summary>
    public class Device
    {
    }

    /// <summary>
    /// The memory pool a texture is kept in.
    /// </summary>
    public enum Pool
    {
        /// <summary>
        /// Kept in system memory and copied to the device when needed.
        /// </summary>
        Managed
    }

    /// <summary>
    /// How a texture level is locked.
    /// </summary>
    public enum LockFlags
    {
        /// <summary>
        /// The pixels are only read.
        /// </summary>
        ReadOnly
    }

    /// <summary>
    /// The size of a texture level.
    /// </summary>
    public struct SurfaceDescription
    {
        /// <summary>
        /// The width in pixels.
        /// </summary>
        public int Width;

        /// <summary>
        /// The height in pixels.
        /// </summary>
        public int Height;
    }

    /// <summary>
    /// A texture with a single level of 32-bit ARGB pixels.
    /// </summary>
    public class Texture
    {
        private readonly SurfaceDescription description;
        private readonly IntPtr pixels;

        private Texture(Bitmap bitmap)
        {
            description = new SurfaceDescription { Width = bitmap.Width, Height = bitmap.Height };
            int rowBytes = description.Width * 4;
            pixels = Marshal.AllocHGlobal(rowBytes * description.Height);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, description.Width, description.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[rowBytes];
            for (int y = 0; y < description.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, rowBytes);
                Marshal.Copy(row, 0, pixels + y * rowBytes, rowBytes);
            }
            bitmap.UnlockBits(data);
        }

        /// <summary>
        /// Frees the pixels.
        /// </summary>
        ~Texture()
        {
            Marshal.FreeHGlobal(pixels);
        }

        /// <summary>
        /// Makes a texture from a copy of the bitmap's pixels.
        /// </summary>
        public static Texture FromBitmap(Device device, Bitmap bitmap, int usage, Pool pool)
        {
            return new Texture(bitmap);
        }

        /// <summary>
        /// Locks a level and hands out the address of its pixels, which stays valid while the texture lives.
        /// </summary>
        public GraphicsStream LockRectangle(int level, LockFlags flags)
        {
            return new GraphicsStream { InternalData = pixels };
        }

        /// <summary>
        /// Unlocks a level.
        /// </summary>
        public void UnlockRectangle(int level)
        {
        }

        /// <summary>
        /// The size of a level.
        /// </summary>
        public SurfaceDescription GetLevelDescription(int level)
        {
            return description;
        }
    }

    /// <summary>
    /// Loads textures from files.
    /// </summary>
    public static class TextureLoader
    {
        /// <summary>
        /// Reads an image file into a texture; throws for a missing or unreadable file.
        /// </summary>
        public static Texture FromFile(Device device, string fileName)
        {
            using (Bitmap bitmap = new Bitmap(fileName))
            {
                return Texture.FromBitmap(device, bitmap, 0, Pool.Managed);
            }
        }
    }
}
