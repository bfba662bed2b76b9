/*
 * Serializes a Bitmap to an XML string and back, keeping its size, pixel format, palette and a
 * run-length coded copy of its raw pixel bytes. ToXml builds a document rooted at a
 * NetworkImageSender element and has WriteImageElement add a named Image element to it. FromXml
 * parses text, FindImage finds the Image element with the wanted name, and ReadImageElement
 * rebuilds the Bitmap from it. Pixel bytes travel as 3-byte blocks, each written as six characters
 * by encode and read back by decode, and each followed by a bracketed count of back-to-back
 * repeats. Pixel data is kept only for the formats that getPixelFormatSize lists.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;

class ImageSerializer
{
    /// <summary>
    /// Every member is static, so the private constructor keeps the class from being created.
    /// </summary>
    private ImageSerializer()
    {
    }

    //Encode an image to xml
    public static string ToXml(Bitmap bmp, string name)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement docroot = doc.CreateElement("NetworkImageSender");
        doc.AppendChild(docroot);
        WriteImageElement(bmp, doc, name);
        return doc.OuterXml;
    }

    //Decode xml into image
    public static Image FromXml(string xmlStr, string name)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlStr);
        return FindImage(doc, name);
    }

    //Decode xml into image
    public static Image FindImage(XmlDocument doc, string name)
    {
        // Only child elements of a NetworkImageSender root are searched, and the first Image whose
        // Name attribute matches is decoded.
        foreach (XmlElement root in doc.ChildNodes)
        {
            if (root.Name == "NetworkImageSender")
            {
                foreach (XmlElement element in root.ChildNodes)
                {
                    if (element.Name == "Image" && element.HasAttribute("Name") && element.GetAttribute("Name") == name)
                    {
                        return ReadImageElement(element);
                    }
                }
            }
        }
        // If no element matches, the result is null instead of an exception.
        return null;
    }

    /// <summary>
    /// Packs the low 24 bits of i into four bytes of 6 bits each, so every byte is 0 to 63, then
    /// Base64-encodes them. Four bytes give six significant characters plus "==", and the padding
    /// is cut off. For example, 65 gives the bytes 1,1,0,0, then "AQEAAA==", then "AQEAAA".
    /// </summary>
    private static string encode(int i)
    {
        return Convert.ToBase64String(new byte[] {
            (byte) (i & 0x3f),
            (byte) ((i >> 6) & 0x3f),
            (byte) ((i >> 12) & 0x3f),
            (byte) ((i >> 18) & 0x3f)
        }).Substring(0, 6);
    }

    private static int decode(string s)
    {
        // Puts back the "==" that encode removed, so the six characters decode to the same four
        // bytes.
        string padded = s + "==";
        byte[] decoded = Convert.FromBase64String(padded);

        int result = 0;

        for (int index = 0;
            index < decoded.Length;
            index++)
        {
            // Each byte holds 6 bits, so byte n goes back to bit 6n. For example, 1,1,0,0 gives 1
            // | 1<<6 = 65.
            result = result | (decoded[index] << (6 * index));
        }

        return result;
    }

    /// <summary>
    /// Returns bytes per pixel. Any format not listed, including every indexed format, gives -1,
    /// and both callers then stop without pixel data.
    /// </summary>
    private static int getPixelFormatSize(PixelFormat pixfmt)
    {
        switch (pixfmt)
        {
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
            case PixelFormat.Format16bppGrayScale:
            case PixelFormat.Format16bppArgb1555:
                return 2;
            case PixelFormat.Format24bppRgb:
                return 3;
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format32bppRgb:
                return 4;
            case PixelFormat.Format48bppRgb:
                return 6;
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 8;
            default:
                return -1;
        }
    }

    //Decode an xml element into an image.
    internal static Image ReadImageElement(XmlElement elem)
    {
        // Width and Height are read from the Image element itself. Palette and ImageData are its
        // children, and if one appears more than once the last one wins.
        XmlElement dims = elem;
        XmlElement pal = null;
        XmlElement idata = null;
        foreach (XmlElement e in elem.ChildNodes)
        {
            switch (e.Name)
            {
                case "Palette":
                    pal = e;
                    break;
                case "ImageData":
                    idata = e;
                    break;
            }
        }

        if (dims == null || pal == null || idata == null)
        {
            return null;
        }

        if (!pal.HasAttribute("PixelFormat") || !dims.HasAttribute("Width") || !dims.HasAttribute("Height"))
            return null;

        // The pixel format is stored as the integer value of the PixelFormat enum, the same value
        // WriteImageElement writes.
        PixelFormat pixForm = (PixelFormat)int.Parse(pal.GetAttribute("PixelFormat"));
        int width = int.Parse(dims.GetAttribute("Width"));
        int height = int.Parse(dims.GetAttribute("Height"));
        Bitmap bmp = new Bitmap(width, height, pixForm);

        //load the palette
        int pi = 0;
        // The Palette getter hands back a copy, so the edited entries only take effect when the
        // copy is assigned back to the bitmap.
        ColorPalette bmpPal = bmp.Palette;
        foreach (XmlElement ce in pal.ChildNodes)
        {
            if (ce.Name == "C")
            {
                // The hex text comes from a negative ARGB value such as ff000000, and HexNumber
                // parsing turns it back into the same bit pattern.
                int argb = int.Parse(ce.FirstChild.InnerText, System.Globalization.NumberStyles.HexNumber);
                bmpPal.Entries[pi++] = Color.FromArgb(argb);
            }
        }
        // Palette slots left without a stored colour are filled with opaque black.
        while (pi < bmpPal.Entries.Length)
        {
            bmpPal.Entries[pi++] = Color.FromArgb(255, 0, 0, 0);
        }

        bmp.Palette = bmpPal;

        //load the image data
        BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);

        if (bmpData == null)
        {
            return null;
        }
        int bytesPerPixel = getPixelFormatSize(bmp.PixelFormat);
        if (bytesPerPixel == -1)
        {
            return null;
        }


        int rowbytes = bmp.Width * bytesPerPixel;
        int numbytes = rowbytes * bmp.Height;

        // whole 3-byte blocks: the last block may run past the pixel data
        byte[] result = new byte[(numbytes + 2) / 3 * 3];
        int i = 0;
        for (int byteIndex = 0; byteIndex < numbytes; )
        {
            // Each run is six encoded characters at i, then the repeat count between the next '['
            // and ']'. Reading continues after the ']'.
            int encodedBytes = decode(idata.InnerText.Substring(i, 6));
            int repetitions = int.Parse(idata.InnerText.Substring(idata.InnerText.IndexOf('[', i) + 1, idata.InnerText.IndexOf(']', i) - idata.InnerText.IndexOf('[', i) - 1));
            i = idata.InnerText.IndexOf(']', i) + 1;
            for (int rep = 0; rep < repetitions; rep++)
            {
                // Each block is written low byte first, matching how the writer packed it. For
                // example, "AQEAAA[2]" gives 41 00 00 41 00 00.
                result[byteIndex] = (byte)(encodedBytes & 0xFF);
                result[byteIndex + 1] = (byte)(encodedBytes >> 8 & 0xFF);
                result[byteIndex + 2] = (byte)(encodedBytes >> 16 & 0xFF);
                byteIndex += 3;
            }
        }
        // row by row, as each row of the bitmap starts at a multiple of the stride
        for (int y = 0; y < bmp.Height; y++)
            System.Runtime.InteropServices.Marshal.Copy(result, y * rowbytes, bmpData.Scan0 + y * bmpData.Stride, rowbytes);
        bmp.UnlockBits(bmpData);
        return bmp;
    }

    //encode an image into a given xml document under the document element
    internal static void WriteImageElement(Bitmap bmp, XmlDocument doc, string name)
    {
        XmlElement imgElem = doc.CreateElement("Image");
        imgElem.SetAttribute("Name", name);
        imgElem.SetAttribute("Width", bmp.Width.ToString());
        imgElem.SetAttribute("Height", bmp.Height.ToString());

        // The element is prepended, so if the same name is written to one document more than once,
        // FindImage finds the newest copy first.
        doc.DocumentElement.PrependChild(imgElem);
        XmlElement palElem = doc.CreateElement("Palette");
        palElem.SetAttribute("PixelFormat", ((int)(bmp.PixelFormat)).ToString());
        int noCol = 0;
        foreach (Color col in bmp.Palette.Entries)
        {
            noCol++;
            XmlElement colElem = doc.CreateElement("C");
            // Each palette colour is stored as the hex text of its ARGB value.
            XmlText text = doc.CreateTextNode(String.Format("{0:x}", col.ToArgb()));
            palElem.AppendChild(colElem);
            colElem.AppendChild(text);
        }

        palElem.SetAttribute("NoColors", noCol.ToString());
        imgElem.AppendChild(palElem);

        XmlElement imgDataElem = doc.CreateElement("ImageData");
        BitmapData imgData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);
        // The capacity is only a first size guess, and the builder grows past it if needed.
        System.Text.StringBuilder data = new System.Text.StringBuilder(bmp.Width * bmp.Height * 7);
        int nrep = 0; //number of repetitions of the previous 3-byte block
        IntPtr scanIter = imgData.Scan0;

        int bytesPerPixel = getPixelFormatSize(bmp.PixelFormat);
        // For formats with no known size, the bits are unlocked and no ImageData element is
        // written, so ReadImageElement later returns null for this image.
        if (bytesPerPixel == -1)
        {
            bmp.UnlockBits(imgData);
            return;
        }
        int rowbytes = bmp.Width * bytesPerPixel;
        int numbytes = rowbytes * bmp.Height;
        // whole 3-byte blocks: the last block is padded with zeros
        byte[] encoded = new byte[(numbytes + 2) / 3 * 3];
        // row by row, leaving out the padding at the end of each row of the stride
        for (int y = 0; y < bmp.Height; y++)
            System.Runtime.InteropServices.Marshal.Copy(scanIter + y * imgData.Stride, encoded, y * rowbytes, rowbytes);

        // A block is at most 0xFFFFFF, so the sentinel -1 never equals a real block.
        int currentEncodedBlock = -1; //this is the current 3-byte block - used to detect a repetition of a block

        //iterate through the data in 3-byte blocks
        for (int b = 0; b < numbytes; b += 3)
        {
            // The zero padding added by rounding the array up keeps b+1 and b+2 inside the array
            // for the last partial block.
            int encodedBytes = encoded[b] | encoded[b + 1] << 8 | encoded[b + 2] << 16;
            if (encodedBytes == currentEncodedBlock)
            {
                nrep++;
                continue;
            }
            else
            {
                // A change of block ends the previous run, so its count is written before the new
                // block's six characters.
                if (currentEncodedBlock != -1)
                {
                    data.Append("[" + nrep + "]");
                }
                data.Append(encode(encodedBytes));
                nrep = 1;
                currentEncodedBlock = encodedBytes;
            }
        }
        // The loop only writes a run's count when the next block differs, so the last run's count
        // is written here.
        data.Append("[" + nrep + "]");
        XmlText xmltext = doc.CreateTextNode(data.ToString());
        imgDataElem.AppendChild(xmltext);
        bmp.UnlockBits(imgData);
        imgElem.AppendChild(imgDataElem);
    }

}
