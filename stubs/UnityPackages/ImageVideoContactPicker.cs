// Stand-in for the ImageVideoContactPicker package: a device stand-in. BrowseImage "picks" the image
// file named by the PICKER_IMAGE setting and raises onImageLoad with its path and texture; with no
// such file the picker is left without a choice.
using System;
using System.IO;
using UnityEngine;

namespace ImageVideoContactPicker
{
    public static class PickerEventListener
    {
        public static event Action<string, Texture2D> onImageLoad;

        internal static void ImageLoaded(string path, Texture2D texture) { onImageLoad?.Invoke(path, texture); }
    }

    public static class AndroidPicker
    {
        public static void BrowseImage(bool cropping, int aspectX, int aspectY)
        {
            string path = Environment.GetEnvironmentVariable("PICKER_IMAGE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            PickerEventListener.ImageLoaded(Path.GetFullPath(path), texture);
        }
    }
}
