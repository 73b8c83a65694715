// A stand-in for Managed DirectX (Direct3D 9), which runs only on Windows and no registry serves.
// It holds just the members that src/ExtendedTexture.cs calls. A texture keeps its level 0 as
// A8R8G8B8 pixels, laid out as System.Drawing's Format32bppArgb but with each row padded to a
// multiple of 16 bytes, as a device may pad it. A lock hands out a copy that only lives until
// the unlock; nothing is drawn and no device is used.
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
    /// The layout of a texture's pixels.
    /// </summary>
    public enum Format
    {
        /// <summary>
        /// 32 bits a pixel: blue, green, red and alpha bytes.
        /// </summary>
        A8R8G8B8,

        /// <summary>
        /// 32 bits a pixel: blue, green and red bytes and one unused byte.
        /// </summary>
        X8R8G8B8
    }

    /// <summary>
    /// The size and format of a texture level.
    /// </summary>
    public struct SurfaceDescription
    {
        /// <summary>
        /// The layout of the pixels.
        /// </summary>
        public Format Format;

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
    /// A texture with a single level of A8R8G8B8 pixels.
    /// </summary>
    public class Texture
    {
        private readonly SurfaceDescription description;
        private readonly int pitch;
        private readonly byte[] pixels;
        private IntPtr locked;

        private Texture(Bitmap bitmap)
        {
            description = new SurfaceDescription { Format = Format.A8R8G8B8, Width = bitmap.Width, Height = bitmap.Height };
            int rowBytes = description.Width * 4;
            pitch = (rowBytes + 15) / 16 * 16;
            pixels = new byte[pitch * description.Height];
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, description.Width, description.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < description.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * pitch, rowBytes);
            }
            bitmap.UnlockBits(data);
        }

        /// <summary>
        /// Makes a texture from a copy of the bitmap's pixels.
        /// </summary>
        public static Texture FromBitmap(Device device, Bitmap bitmap, int usage, Pool pool)
        {
            return new Texture(bitmap);
        }

        /// <summary>
        /// Locks a level and hands out a copy of its pixels and the bytes a row takes, valid until the unlock.
        /// </summary>
        public GraphicsStream LockRectangle(int level, LockFlags flags, out int pitch)
        {
            pitch = this.pitch;
            locked = Marshal.AllocHGlobal(pixels.Length);
            Marshal.Copy(pixels, 0, locked, pixels.Length);
            return new GraphicsStream { InternalData = locked };
        }

        /// <summary>
        /// Unlocks a level and frees the copy that the lock handed out.
        /// </summary>
        public void UnlockRectangle(int level)
        {
            Marshal.FreeHGlobal(locked);
        }

        /// <summary>
        /// The size and format of a level.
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
