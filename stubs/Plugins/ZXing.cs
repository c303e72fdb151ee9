// Adapter for ZXing.Net: the Unity build of ZXing.Net has a BarcodeReader that decodes Unity's
// Color32 pixels; the package's .NET build has not, so this hands the pixels on to the package's
// own reader and RGBA luminance source, rows turned top-down (Unity's run from the bottom up).
using UnityEngine;

namespace ZXing {
    public class BarcodeReader : BarcodeReaderGeneric {
        public Result Decode(Color32[] pixels, int width, int height) {
            var bytes = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++) {
                var p = ((height - 1 - i / width) * width + i % width) * 4;
                bytes[p] = pixels[i].r;
                bytes[p + 1] = pixels[i].g;
                bytes[p + 2] = pixels[i].b;
                bytes[p + 3] = pixels[i].a;
            }
            return Decode(bytes, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
        }
    }
}
