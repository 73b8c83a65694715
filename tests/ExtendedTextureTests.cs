/*
 * xUnit tests for ExtendedTexture that write a small sample image into a temporary folder, load it
 * by folder, by full path or from a bitmap, save it again and compare every pixel with the sample.
 * Each test works in its own folder, which Dispose deletes afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BRITEREX.ModelEx;
using Microsoft.DirectX.Direct3D;
using Xunit;

public class ExtendedTextureTests : IDisposable
{
    /// <summary>
    /// A random name under the temp path, so each test instance, which xUnit builds once per test,
    /// has a folder of its own.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly Device device = new Device();

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    private static Bitmap Sample()
    {
        // At 3 pixels wide a row holds 12 bytes, which the texture stub pads to (12 + 15) / 16 *
        // 16 = 16, so a saved file matches only if that padding is dropped.
        Bitmap bitmap = new Bitmap(3, 2, PixelFormat.Format32bppArgb);
        bitmap.SetPixel(0, 0, Color.FromArgb(255, 255, 0, 0));
        bitmap.SetPixel(1, 0, Color.FromArgb(255, 0, 255, 0));
        bitmap.SetPixel(2, 0, Color.FromArgb(255, 0, 0, 255));
        // Half and fully transparent pixels check that alpha survives the round trip.
        bitmap.SetPixel(0, 1, Color.FromArgb(128, 255, 255, 255));
        bitmap.SetPixel(1, 1, Color.FromArgb(0, 0, 0, 0));
        bitmap.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));
        return bitmap;
    }

    private ExtendedTexture WrittenSample()
    {
        Directory.CreateDirectory(dir);
        using (Bitmap bitmap = Sample())
        {
            bitmap.Save(Path.Combine(dir, "in.png"), ImageFormat.Png);
        }
        // Only the file name is set; the folder comes from the Load call.
        return new ExtendedTexture { FileName = "in.png" };
    }

    private static void AssertSamplePixels(string path)
    {
        using (Bitmap expected = Sample())
        using (Bitmap actual = new Bitmap(path))
        {
            Assert.Equal(expected.Size, actual.Size);
            for (int y = 0; y < expected.Height; y++)
            {
                for (int x = 0; x < expected.Width; x++)
                {
                    // Comparing packed ARGB values makes an alpha difference fail as well.
                    Assert.Equal(expected.GetPixel(x, y).ToArgb(), actual.GetPixel(x, y).ToArgb());
                }
            }
        }
    }

    [Fact]
    public void PathsFollowEachOther()
    {
        Directory.CreateDirectory(dir);
        ExtendedTexture t = new ExtendedTexture { DirectoryName = dir, FileName = "a.png" };
        Assert.Equal(Path.Combine(dir, "a.png"), t.FullPath);

        // Setting FullPath must split it back into DirectoryName and FileName.
        t.FullPath = Path.Combine(dir, "sub", "b.png");
        Assert.Equal(Path.Combine(dir, "sub"), t.DirectoryName);
        Assert.Equal("b.png", t.FileName);

        // An empty full path leaves all three path properties empty instead of throwing.
        ExtendedTexture invalid = new ExtendedTexture { FullPath = "" };
        Assert.Equal("", invalid.FullPath);
        Assert.Equal("", invalid.DirectoryName);
        Assert.Equal("", invalid.FileName);
    }

    [Fact]
    public void LoadsFromFile()
    {
        ExtendedTexture t = WrittenSample();
        Assert.True(t.Load(device, dir));
        Assert.Equal(Path.Combine(dir, "in.png"), t.FullPath);
        Assert.Equal(3, t.texture.GetLevelDescription(0).Width);

        ExtendedTexture byFullPath = new ExtendedTexture { FullPath = Path.Combine(dir, "in.png") };
        Assert.True(byFullPath.Load(device, true));

        // A failed load must return false and keep the texture that was already loaded.
        Texture loaded = t.texture;
        t.FileName = "missing.png";
        Assert.False(t.Load(device, dir));
        Assert.Same(loaded, t.texture);
    }

    [Fact]
    public void LoadsFromBitmap()
    {
        ExtendedTexture t = new ExtendedTexture { FileName = "out.png" };
        using (Bitmap bitmap = Sample())
        {
            Assert.True(t.Load(device, bitmap));
        }
        Assert.True(t.Save(device, dir));
        AssertSamplePixels(Path.Combine(dir, "out.png"));

        // The relative path is saved under the working directory, so the file is deleted
        // afterwards rather than left for Dispose.
        ExtendedTexture bare = new ExtendedTexture { texture = t.texture, FullPath = "bare.png" };
        Assert.True(bare.Save(device, true));
        AssertSamplePixels(bare.FullPath);
        File.Delete(bare.FullPath);
    }

    [Fact]
    public void SavesAsPng()
    {
        ExtendedTexture t = WrittenSample();
        Assert.True(t.Load(device, dir));
        string outDir = Path.Combine(dir, "out");
        Assert.True(t.Save(device, outDir));
        AssertSamplePixels(Path.Combine(outDir, "in.png"));

        // The .bmp extension is ignored: the saved content is still PNG.
        t.FullPath = Path.Combine(dir, "again.bmp");
        Assert.True(t.Save(device, true));
        using (Image saved = Image.FromFile(t.FullPath))
        {
            Assert.Equal(ImageFormat.Png, saved.RawFormat);
        }

        // A texture that was never loaded must fail to save and must not create its target folder.
        ExtendedTexture never = new ExtendedTexture { FileName = "never.png" };
        Assert.False(never.Save(device, Path.Combine(dir, "never")));
        Assert.False(Directory.Exists(Path.Combine(dir, "never")));
    }
}
