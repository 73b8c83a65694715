using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BRITEREX.ModelEx
{
    /// <summary>
    /// A structure which acts upon an extended custom texture type.
    /// </summary>
    public struct ExtendedTexture 
    {
        /// <summary>
        /// Struct fields start as null, so this turns every null path field into "" and later
        /// checks against "" hold. Fields that already have a value are kept.
        /// </summary>
        private void DefaultFileNames()
        {
            if (_DirectoryName == null)
            {
                _DirectoryName = "";
            }

            if (_FullPath == null)
            {
                _FullPath = "";
            }

            if (_FileName == null)
            {
                _FileName = "";
            }
        }


        /// <summary>
        /// The texture.
        /// </summary>
        public Texture texture;

        /// <summary>
        /// If true, the texture can be overwritten.
        /// </summary>
        public bool overwrite;

        /// <summary>
        /// The identifier of the texture.
        /// </summary>
        private int _TextureID;

        /// <summary>
        /// The identifier of the texture.
        /// </summary>
        public int TextureID
        {
            get { return _TextureID; }
            set { _TextureID = value; }
        }

        /// <summary>
        /// This is the palette column that the texture will use if it is a palette texture.
        /// </summary>
        private int _PaletteColumn;

        /// <summary>
        /// This is the palette column that the texture will use if it is a palette texture.
        /// </summary>
        public int PaletteColumn
        {
            get { return _PaletteColumn; }
            set { _PaletteColumn = value; }
        }

        /// <summary>
        /// This is the palette row that the texture will use if it is a palette texture.
        /// </summary>
        private int _PaletteRow;

        /// <summary>
        /// This is the palette row that the texture will use if it is a palette texture.
        /// </summary>
        public int PaletteRow
        {
            get { return _PaletteRow; }
            set { _PaletteRow = value; }
        }

        /// <summary>
        /// The filename of the texture.
        /// </summary>
        private string _FileName;

        /// <summary>
        /// The filename of the texture.
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set
            {
                try
                {
                   
                    DefaultFileNames();
                    _FileName = Path.GetFileName(value);

                    if (_DirectoryName != "")
                    {
                        // This combines with the raw value rather than _FileName, so a subfolder
                        // in the value stays in FullPath. For example, "tex\a.png" gives FileName
                        // "a.png" but FullPath "<dir>\tex\a.png".
                        _FullPath = Path.Combine(_DirectoryName, value);

                    }
                    else
                    {
                        // With no directory set, FullPath is just the bare file name and resolves
                        // against the working directory.
                        _FullPath = _FileName;
                    }
                    
                }
                catch (Exception)
                {
                    // For an invalid path, only null fields are reset to "". Fields assigned
                    // before the throw keep their new values.
                    DefaultFileNames();
                }
            }
        }

        /// <summary>
        /// The directory in which the texture is located.
        /// </summary>
        private string _DirectoryName;

        /// <summary>
        /// The directory in which the texture is located.
        /// </summary>
        public string DirectoryName
        {
            get { return _DirectoryName; }
            set
            {
                try
                {
                   
                    DefaultFileNames();
                    // The stored directory is made absolute, but the combine below uses the raw
                    // value. A relative folder therefore gives a relative FullPath.
                    _DirectoryName = Path.GetFullPath(value);
                    // With no file name yet, FullPath is left as it was.
                    if (_FileName != "")
                    {
                        _FullPath = Path.Combine(value, _FileName);
                    }
                }
                catch (Exception)
                {
                    DefaultFileNames();
                    
                }
            }
        }

        /// <summary>
        /// This is the full path containing the <see cref="DirectoryName"/> and <see cref="FileName"/>
        /// when the texture is located.
        /// </summary>
        private string _FullPath;

        /// <summary>
        /// This is the full path containing the <see cref="DirectoryName"/> and <see cref="FileName"/>
        /// when the texture is located.
        /// </summary>
        public string FullPath
        {
            get { return _FullPath; }
            set
            {
                try
                {
                   
                    // FullPath is absolute, while DirectoryName and FileName are split from the
                    // raw value as given.
                    _FullPath = Path.GetFullPath(value);
                    _DirectoryName = Path.GetDirectoryName(value);
                    _FileName = Path.GetFileName(value);
                }
                catch (Exception)
                {
                    // An invalid path clears all three, so no later Load or Save uses the old one.
                    _FullPath = _DirectoryName = _FileName = null;
                    DefaultFileNames();
                    
                }
            }
        }

        /// <summary>
        /// Loads the texture.
        /// </summary>
        /// <param name="device">The device to load the texture with.</param>
        /// <param name="folderName">The folder name where the texture is located.</param>
        /// <returns></returns>
        public bool Load(Device device, string folderName)
        {
            // The directory is set first so that FullPath is rebuilt from it and the current
            // FileName before loading.
            DirectoryName = folderName;
            // Because this is a struct, the loaded texture lands only in this copy. A copy read
            // from a collection has to be stored back.
            return Load(device, true);
        }

        /// <summary>
        /// Loads the texture.
        /// </summary>
        /// <param name="device">The device to load the texture with.</param>
        /// <param name="useFullPath">Determines whether to use the full path of the texture (true), or merely the
        /// <see cref="DirectoryName"/> and <see cref="FileName"/> (false)</param>
        /// <returns></returns>
        public bool Load(Device device, bool useFullPath)
        {

            try
            {
            // With false, only the bare file name is used, resolved against the working directory.
            String path = (useFullPath) ? FullPath : FileName;
            // Any load error, such as a missing file or a bad format, gives false, and the
            // previous texture is kept.
            this.texture = TextureLoader.FromFile(device, path);
            
            }
            catch(Exception) { return false; }
            return true;
        }


        /// <summary>
        /// Loads the texture with a pre-defined bitmap.
        /// </summary>
        /// <param name="device">The device to load the bitmap with.</param>
        /// <param name="bitmap">The bitmap to load.</param>
        /// <returns></returns>
        public bool Load(Device device, Bitmap bitmap)
        {
            try
            {
                // Usage 0 with the managed pool keeps a system-memory copy, so Direct3D restores
                // the texture after a device reset.
                this.texture = Texture.FromBitmap(device, bitmap, 0, Pool.Managed);
            }
            catch (Exception) { return false; }
            return true;
        }

        /// <summary>
        /// Saves the texture.
        /// </summary>
        /// <param name="device">The device to save the texture with.</param>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public bool Save(Device device, string folderName)
        {
            DirectoryName = folderName;
            return Save(device, true);
        }

        /// <summary>
        /// Saves the texture.
        /// </summary>
        /// <param name="device">The device to save the texture with.</param>
        /// <param name="useFullPath">Determines whether to use the full path of the texture,
        /// or merely the information found in <see cref="DirectoryName"/> and <see cref="FileName"/></param>
        /// <returns></returns>
        public bool Save(Device device, bool useFullPath)
        {
            // A texture that was never loaded cannot be saved, so this returns false without
            // touching the disk.
            if (texture == null) { return false; }
            try
            {
                String path = (useFullPath) ? FullPath : FileName;
                GraphicsStream stream;
                SurfaceDescription description;
                int pitch;
                // Only mip level 0, the full-size image, is read, both in the description here and
                // in the lock below. Only the 32-bit formats lie in memory as the bitmap reads them, so any
                // other, such as a compressed one, is not saved.
                description = texture.GetLevelDescription(0);
                if (description.Format != Format.A8R8G8B8 && description.Format != Format.X8R8G8B8) { return false; }
                // The directory is created from DirectoryName even when useFullPath is false and
                // the file goes to a bare name. With no DirectoryName, the file goes where the path says.
                if (!String.IsNullOrEmpty(DirectoryName) && !Directory.Exists(DirectoryName))
                {
                    Directory.CreateDirectory(DirectoryName);
                }

                stream = texture.LockRectangle(0, LockFlags.ReadOnly, out pitch);
                try
                {
                    // Each row takes the pitch that the lock gives, which may be padded past
                    // Width * 4. The bitmap reads the locked pixels, so the unlock waits for the save.
                    using (Bitmap bitmap = new Bitmap(description.Width, description.Height, pitch, PixelFormat.Format32bppArgb, stream.InternalData))
                    {
                        // The file is always written as PNG, whatever extension the path carries.
                        bitmap.Save(path, ImageFormat.Png);
                    }
                }
                finally
                {
                    texture.UnlockRectangle(0);
                }
            }
            catch (Exception) { return false; }
            return true;
        }
    }
}
