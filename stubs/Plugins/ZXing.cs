// Adapter for ZXing.Net: the Unity build of ZXing.Net has a BarcodeReader that decodes Unity's
// Color32 pixels; the package's .NET build has not, so this hands the pixels on to the package's
// own reader and RGBA luminance source.
using UnityEngine;

namespace ZXing {
    public class BarcodeReader : BarcodeReaderGeneric {
        public Result Decode(Color32[] pixels, int width, int height) {
            var bytes = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++) {
                bytes[i * 4] = pixels[i].r;
                bytes[i * 4 + 1] = pixels[i].g;
                bytes[i * 4 + 2] = pixels[i].b;
                bytes[i * 4 + 3] = pixels[i].a;
            }
            return Decode(bytes, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
        }
    }
}
