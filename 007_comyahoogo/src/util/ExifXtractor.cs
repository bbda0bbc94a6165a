using System;
using javaNet.io;
using java=javaNet;
using javax.microedition.lcdui;

namespace com.yahoo.go.util
{
	/// <summary>ExifXtractor is a MicroBooster-specific implementation, which is used to extract EXIF thumbnail from JPEG images.
	/// 
	/// <p>It is NOT a general implementation. You MUST read the following notes before using this class.</p>
	/// 
	/// <p><b>Note:</b>
	/// Input image may be an image file or an InputStream which can read bytes from image file. (The
	/// case of InputStream may happen, if MicroBooster has readed some bytes from image file.)</p>
	/// 
	/// <p><b>Note:</b>
	/// Only some different formats Of Exif thumbnail is supported. If the format is NOT supported, the ExifXtractor will NOT report it, and will
	/// regard the file as WITHOUT EXIF thumbnail.</p>
	/// 
	/// <p><b>Note:</b>
	/// JPEG means EXIF JPEG files here (included JFIF JPEG files).</p>
	/// </summary>
    public class ExifXtractor
    {
        internal const int MBOOSTER_MAX_INSTANCES = 1;

        /// <summary>
        /// decodeImage stops at the first APP1 only in this mode. m_parseMode stays -1 until
        /// readFileInfo sets it.
        /// </summary>
        private const int PARSE_MODE_FILE_INFO = 0;

        private const int M_START = 0xFF;
        private const int M_SOI = 0xD8;
        private const int M_EOI = 0xD9;
        private const int M_APP0 = 0xE0;
        private const int M_APP1 = 0xE1;
        private const int M_SOS = 0xDA;
        private const int M_SOF = 0xC0;

        /// <summary>
        /// Fixed-point scale for interpolation weights: pixel fractions are kept as thousandths.
        /// </summary>
        private const int TRANSCODE_ACCURACY = 1000;
        
        /// <summary>
        /// Largest EXIF frame area (height times width) that getExifThumbnail(int, int, bool) will
        /// transcode.
        /// </summary>
        private static readonly int TRANSCODE_SIZE_CRITERIA = PhoneConstants.MaxExifThumbRatio;

        private bool m_isJpeg = false;
        private bool m_isJfif = false;
        private bool m_isExif = false;

        // Includes whole APP1 marker segment.
        private byte[] m_exifSegment = null;

        // Start and end (both including) of exif thumb image.
        private int m_exifThumbStartIdx = -1;
        private int m_exifThumbEndIdx = -1;
        
        // Which operation is now using this ExifXtractor.
        private int m_parseMode = -1;

		// The start frame index of the frame (in exif segment) whose height and
		// width are smallest in comparison with others.
        private int m_startFrameIdx = -1;

        public ExifXtractor()
        {
            init();            
        }

        private void init()
        {
            // m_parseMode and m_startFrameIdx are not cleared here. They keep the values from the
            // previous parse.
            m_isJpeg = false;
            m_isJfif = false;
            m_isExif = false;
            m_exifSegment = null;
            m_exifThumbStartIdx = -1;
            m_exifThumbEndIdx = -1;
        }

        /// <summary>执行真正的JPEG图像解码工作 </summary>
        private bool decodeImage(InputStream is_Renamed)
        {
            init();

            // The first marker found must be SOI. Anything else, or EOF, returns false and leaves
            // m_isJpeg false.
            int mj = readNextMarker(is_Renamed);
            if (mj == -1)
            {
                return false;
            }
            else if (mj == M_SOI)
            {
                m_isJpeg = true;
            }
            else
            {
                return false;
            }

            bool done = false;
            do
            {
                mj = readNextMarker(is_Renamed);

                // EOF before EOI or SOS still returns true, and the flags gathered so far are
                // kept.
                if (mj == -1)
                {
                    break;
                }

                switch (mj)
                {
	                case M_EOI:
                        done = true;
	                    break;
	                case M_APP0:
                        m_isJfif = true;
                        skipMarkerSegment(is_Renamed);
	                    break;
	                case M_APP1:
                        m_isExif = true;
                        // In file-info mode, parsing ends at the first APP1 and the rest of the
                        // stream is left unread.
                        if (m_parseMode == PARSE_MODE_FILE_INFO)
                        {
                            readExifSegment(is_Renamed);
                            return true;
                        }
                        else
                        {
                            skipMarkerSegment(is_Renamed);
                        }
	                    break;
	                // Entropy-coded data follows SOS, so no later marker segments are parsed.
	                case M_SOS:
                        done = true;
	                    break;
	                default:
	                    skipMarkerSegment(is_Renamed);
	                    break;
                }
            }
            while (!done);
            
            return true;
        }

        /// <summary>Reads the EXIF segment. Note,exifSegment includes the whole EXIF APP1 marker segment. </summary>
        /// <exception cref="IOException">if an error is reported while reading EXIF information from the given input stream. </exception>
        private void readExifSegment(InputStream is_Renamed)
        {
            // A short read gives null, and the thumbnail indices then stay -1.
            m_exifSegment = readMarkerSegment(is_Renamed);
            if (m_exifSegment != null)
            {
                // The embedded thumbnail runs from the first SOI to the last EOI inside the APP1
                // data.
                m_exifThumbStartIdx = findMarker(0, M_SOI, m_exifSegment);
                m_exifThumbEndIdx = findMarkerReverse(M_EOI, m_exifSegment);
                if (m_exifThumbStartIdx == -1 || m_exifThumbEndIdx == -1 || m_exifThumbEndIdx < m_exifThumbStartIdx)
                {
                    // The later checking covers the case that the image is encoded by subsampling.
                    m_exifThumbStartIdx = -1;
                    m_exifThumbEndIdx = -1;
                }
                else
                {
                    // Moves the end onto the second byte of EOI, so start..end is inclusive of the
                    // whole marker.
                    m_exifThumbEndIdx++;
                }
                
                // Computed even when no thumbnail range was found.
                m_startFrameIdx = findStartFrameIdxOfSmallestTn(m_exifSegment);
            }
        }

        /// <summary> Returns startFrameIdx of the frame (in exif segment) whose area (height * width) is smallest in comparison with others. </summary>
        /// <param name="exifSegment">
        /// </param>
        /// <returns> startFrameIdx of the frame whose tn area is smallest.
        /// </returns>
        private int findStartFrameIdxOfSmallestTn(byte[] exifSegment)
        {         
            int searchIdx = 0;
            int minSize = Int32.MaxValue;
            int minStartFrameIdx= 0;
            
            // Searching from searchIdx + 1 moves past each match. The first search starts at index
            // 1, and 0 is returned when no SOF0 is found.
            while ((searchIdx = findMarker(searchIdx + 1, M_SOF, m_exifSegment)) != -1)
            {
                int size = getExifHeight(searchIdx) * getExifWidth(searchIdx);
                // Strict less-than keeps the earliest frame when two areas tie.
                if (size < minSize)
                {
                    minSize = size;
                    minStartFrameIdx = searchIdx;
                }
            }
            
            return minStartFrameIdx;
        }


        /// <summary> Read bytes, until a marker is reached. (Stuffed 0xFF 0x00 pairs are skipped)
        /// 
        /// </summary>
        /// <returns> the marker code, or -1 (read to EOF)
        /// </returns>
        /// <exception cref="IOException">if an error is reported while reading EXIF information from the given input stream. </exception>
        private int readNextMarker(InputStream is_Renamed)
        {
            // Non-marker bytes are skipped. A 0xFF followed by 0x00 is a stuffed byte and resets
            // detection. Repeated 0xFF fill bytes keep detection on. Any other byte after 0xFF is
            // returned as the marker code.
            bool detected = false;
            
            int result = -1;
            do
            {
                result = is_Renamed.read();
                if (result == -1)
                {
                    break;
                }
                if (result == M_START)
                {
                    detected = true;
                }
                else if (detected)
                {
                    if (result != 0)
                    {
                        break;
                    }
                    else
                    {
                        detected = false;
                    }
                }
            }
            while (true);
            
            return result;
        }

        /// <summary> Skips all bytes in the section, after the length field(2 bytes)</summary>
        /// <returns> Whether the whole section could be skipped.
        /// </returns>
        /// <exception cref="IOException">if an error is reported while reading EXIF information from the given input stream. </exception>
        private bool skipMarkerSegment(InputStream is_Renamed)
        {
            // Read 2 bytes, which indicate the length of this section data
            byte[] sectionLengthData = new byte[2];
            long count = is_Renamed.read(sectionLengthData);
            if (count < 2)
            {
                return false;
            }

            // The big-endian length counts its own two bytes. For example, 0x00 0x10 leaves 14
            // bytes to skip.
            int length = ((sectionLengthData[0] & 0xFF) << 8) + (sectionLengthData[1] & 0xFF);
            length -= 2;
            if (length < 0)
            {
                return false;
            }

            // skip may skip fewer bytes than asked, and that counts as failure.
            count = is_Renamed.skip(length);
            if (count < length)
            {
                return false;
            }
            return true;
        }

        /// <summary> Reads all bytes in the section, except the length field(2 bytes)</summary>
        /// <returns> The content of this section.
        /// </returns>
        /// <exception cref="IOException">if an error is reported while reading EXIF information from the given input stream. </exception>
        private byte[] readMarkerSegment(InputStream is_Renamed)
        {
            // Read 2 bytes, which indicate the length of this section data
            byte[] sectionLengthData = new byte[2];
            int count = is_Renamed.read(sectionLengthData);
            if (count < 2)
            {
                return null;
            }

            int length = ((sectionLengthData[0] & 0xFF) << 8) + (sectionLengthData[1] & 0xFF);
            length -= 2;
            if (length < 0)
            {
                return null;
            }

            // Loops because one read may return fewer bytes than requested. A count of zero or
            // less ends the loop.
            byte[] sectionData = new byte[length];
            int total = 0;
            while (total < length)
            {
                count = is_Renamed.read(sectionData, total, length - total);
                if (count <= 0)
                {
                    break;
                }
                total += count;
            }
            // A truncated segment yields null rather than partial data.
            if (total < length)
            {
                return null;
            }
            return sectionData;
        }


        /// <summary> Find the first occurrance of marker
        /// 
        /// </summary>
        /// <param name="start">start index for searching.
        /// </param>
        /// <param name="marker">
        /// </param>
        /// <param name="data">
        /// </param>
        /// <returns> first occurrance index
        /// </returns>
        private int findMarker(int start, int marker, byte[] data)
        {
            // Stops one short of the end so that data[i + 1] stays in range.
            for (int i = start; i < data.Length - 1; i++)
            {
                // 0xFF need to be converted for correct comparison
                if (data[i] == (byte) ((0xFF)) && data[i + 1] == (byte) marker)
                {
                    return i;
                }
            }
            return - 1;
        }

        /// <summary> Find the last occurrance of marker
        /// 
        /// </summary>
        /// <param name="marker">
        /// </param>
        /// <param name="data">
        /// </param>
        /// <returns> Last occurrance index
        /// </returns>
        private int findMarkerReverse(int marker, byte[] data)
        {
            // Starts at Length - 2 so data[i + 1] stays in range. The loop ends before index 0.
            for (int i = data.Length - 2; i > 0; i--)
            {
                if (data[i] == (byte) ((0xFF)) && data[i + 1] == (byte) marker)
                {
                    return i;
                }
            }
            return - 1;
        }

        private void addWeightedRGB(int[] result, int pixel, int weight)
        {
            // The arithmetic shift sign-extends alpha. For alpha 0xFF each term is -weight, and
            // the final division and shift restore 0xFF.
            result[0] += (((unchecked((int) 0xFF000000) & pixel) >> 24) * weight);
            result[1] += (((0x00FF0000 & pixel) >> 16) * weight);
            result[2] += (((0x0000FF00 & pixel) >> 8) * weight);
            result[3] += ((0xFF & pixel) * weight);
        }

        private int[] rescaleArray(int[] ini, int x, int y, int x2, int y2)
        {
            // Re-scales given MIDP RGB array of image to any new array size to fullfil requirement of "Transcode".
            int[] sourceImg = ini;

            int C, D, x_diff, y_diff;
            int i, j, ii, jj;
            float x_ratio, y_ratio;

            // Accuracy "Scale" of Transcode in MBooster is 1000
            int[] k = new int[4];
            int[] outputImg = new int[x2 * y2];

            x_ratio = (((float) x2) / ((float) x));
            y_ratio = (((float) y2) / ((float) y));

            for (i = 0; i < y2; i++)
            {
                float offset;
                // Maps an output row back to the source. Shrinking 100 rows to 50 gives y_ratio
                // 0.5, so output row 1 reads source offset 2.0.
                offset =  (i / y_ratio);
                D = (int) offset;
                y_diff = (int) (((offset - D) * TRANSCODE_ACCURACY));

                // get the next row in the src, or the last row
                ii = (D == y - 1) ? D : D + 1;
                
                for (j = 0; j < x2; j++)
                {
                    offset = j / x_ratio;
                    C = (int) offset;
                    x_diff = (int) (((offset - C) * TRANSCODE_ACCURACY));
                    jj = (C == x - 1 ? C : C + 1);

                    k[0] = 0; k[1] = 0; k[2] = 0; k[3] = 0;

                    // The four weights always sum to 4 * TRANSCODE_ACCURACY. With x_diff 250 and
                    // y_diff 0 they are 1750, 1250, 750 and 250.
                    addWeightedRGB(k, sourceImg[D * x + C], (TRANSCODE_ACCURACY - x_diff) + (TRANSCODE_ACCURACY - y_diff));
                    addWeightedRGB(k, sourceImg[D * x + jj], x_diff + (TRANSCODE_ACCURACY - y_diff));
                    addWeightedRGB(k, sourceImg[ii * x + C], (TRANSCODE_ACCURACY - x_diff) + y_diff);
                    addWeightedRGB(k, sourceImg[ii * x + jj], x_diff + y_diff);

                    // Dividing by 4000 normalises the weighted sum back to one channel value.
                    outputImg[i * x2 + j] =
                        (unchecked((int) 0xFF000000) & ((k[0] / (4 * TRANSCODE_ACCURACY)) << 24)) |
                        (0x00FF0000 & ((k[1] / (4 * TRANSCODE_ACCURACY)) << 16)) |
                        (0x0000FF00 & ((k[2] / (4 * TRANSCODE_ACCURACY)) << 8)) |
                        (0x000000FF & (k[3] / (4 * TRANSCODE_ACCURACY)));
                }
            }
            return outputImg;
        }

        /// <summary>Checks whether it is a JPEG file. JPEG stands for EXIF JPEG, it includes JFIF JPEG.
        /// 
        /// </summary>
        /// <returns> immediately after the parse method, indicating whether the image is a JPEG file.
        /// </returns>
        public virtual bool isJpeg()
        {
            return m_isJpeg;
        }

        /// <summary>Checks whether it is a JFIF JPEG file. JFIF stands for JPEG File Interchange Format.
        /// 
        /// </summary>
        /// <returns> immediately after the parse method, indicating whether the image is a JFIF JPEG file.
        /// </returns>
        public virtual bool isJfif()
        {
            return m_isJfif;
        }

        /// <summary>Checks whether it is an EXIF JPEG file.<br><br>
        /// * Important: Even if it is an EXIF JPEG file, it may have no thumbnails.
        /// 
        /// </summary>
        /// <returns> Whether it is an EXIF JPEG file.
        /// </returns>
        public virtual bool isExif()
        {
            return m_isExif;
        }

        /// <summary>Checks whether the thumbnail in the EXIF data exists.
        /// 
        /// </summary>
        /// <returns> Whether this file has EXIF thumbnail.
        /// </returns>
        public virtual bool hasExifThumbnail()
        {
            return m_isExif && m_exifSegment != null && m_exifThumbStartIdx != -1 && m_exifThumbEndIdx != -1;
        }

        /// <summary> Gets the thumbnail image in the EXIF data.
        /// 
        /// </summary>
        /// <returns> A MIDP image which holds the EXIF thumbnail.
        /// </returns>
        public virtual Image getExifThumbnail()
        {
            if (!hasExifThumbnail())
            {
                return null;
            }
            // The length counts both inclusive ends, so the bytes from SOI through EOI are passed.
            return Image.createImage(m_exifSegment, m_exifThumbStartIdx, m_exifThumbEndIdx - m_exifThumbStartIdx + 1);
        }


		/// <summary> Gets the cropped and scaled thumbnail image in the EXIF data.
		/// 
		/// <p> The scale is uniform when doCrop == true. That is to say,, we cut off the overflowed
		/// part of the exif thumbnail.</p>
		/// <p> When the exif thumbnail is smaller than maximum size,, we return the exif thumbnail
		/// without modifing. No interpolation is made in this case.
		/// <p> When creating thumbnail,, we don't guarantee the returned image's size. (However, it
		/// must be smaller than suggested size plus one pixel.)</p>
        /// </summary>
		/// <param name="width">     Maximum width of result image.
		/// </param>
		/// <param name="height">    Maximum height of result image.
		/// </param>
		/// <param name="doCrop">    flag indicating whether to scale uniformly and crop or to just scale (maintaining proportion)
		/// </param>
		/// <returns> <code>Image</code> resulting Image object. </returns>
        public virtual Image getExifThumbnail(int width, int height, bool doCrop)
		{
			try
			{
				// 1. Get Values to evaluate thumbnail

				int exifHeight;
				int exifWidth;

				if (hasExifThumbnail())
				{
					// The size limit is checked on the smallest SOF frame, before the image is
					// decoded.
					exifHeight = getExifHeight(m_startFrameIdx);
					exifWidth = getExifWidth(m_startFrameIdx);
					
					if((exifHeight <= 0) || (exifWidth <= 0))
					{
						return null;
					}
					
					if (exifHeight * exifWidth > TRANSCODE_SIZE_CRITERIA)
					{
						return null;
					}
				}
				else
				{
					return null;
				}
				
				Image cache = getExifThumbnail();

				if(cache==null)
				return null;
			
				// Parse state is cleared once the image exists. Any further thumbnail call needs a
				// new readFileInfo first.
				reset();
			

				// 2. Transcode
				if ((cache.getWidth() > width) || (cache.getHeight() > height))
				{

					// 2.1 Magnify or reduce thumbnail bounds to fit given size
					int originalWidth = cache.getWidth(), originalHeight = cache.getHeight();
					float xRatio = ((float) width) / ((float) originalWidth);
					float yRatio = ((float) height) / ((float) originalHeight);

					// Crop takes the larger ratio, so the result covers the box and the excess is
					// trimmed. Otherwise the smaller ratio fits the whole image. For 160x120 into
					// 80x80, crop uses 0.667 on a centred 120x120 region to give 80x80, and fit
					// uses 0.5 to give 80x60.
					float ratio = doCrop ? System.Math.Max(xRatio, yRatio) : System.Math.Min(xRatio, yRatio);
					int midThumbWidth = System.Math.Min(originalWidth, ((int) (width / ratio)));
					int midThumbHeight = System.Math.Min(originalHeight, ((int) (height / ratio)));
					
					// 2.2 Extract Image Pixels
					int [] midRGBArray = new int[midThumbWidth * midThumbHeight];
					// The source region is centred: each offset is half the trimmed width or
					// height.
					cache.getRGB(midRGBArray, 0, midThumbWidth, (midThumbWidth < originalWidth ? (originalWidth - midThumbWidth)/2: 0), (midThumbHeight < originalHeight ? (originalHeight - midThumbHeight)/2: 0), midThumbWidth, midThumbHeight);
					// Releasing the reference lets the decoded image be collected before rescaling
					// allocates.
					cache = null;
					
					// 2.3 Zoom Arrays
					midRGBArray = rescaleArray(midRGBArray, midThumbWidth, midThumbHeight, (int) (midThumbWidth * ratio), (int) (midThumbHeight * ratio));

					// 2.4 Create final thumbnail
					cache = Image.createRGBImage(midRGBArray, (int) (midThumbWidth * ratio), (int) (midThumbHeight * ratio), true);
					
					// else the thumbnail already fits the given width & height
				}

				// 3. Return thumbnail Image
				return cache;
			}
			catch (Exception)
			{
				// Rescaling may fail, e.g. for image sizes that are not supported
				return null;
			}
		}

        /// <summary>Gets the start index of exif thumbnail in exif segment.<br><b>*</b> Counting from the beginning of the exif segment.<br><b>*</b> If there is no exif segment in the image file,, returns -1.<br><b>**</b>Should get the exif segment after parseing.
		/// </summary>
		/// <returns> int Start index of exif thumbnail.
        /// </returns>
		public virtual int getExifThumbStartIndex()
		{
			return m_exifThumbStartIdx;
		}

		/// <summary>Gets the end index of exif thumbnail in exif segment.<br><b>*</b> Counting from the beginning of the exif segment.<br><b>*</b> If there is no exif segment in the image file,, returns -1.<br><b>**</b>Should get the exif segment after parseing.
		/// </summary>
		/// <returns> int End index of exif thumbnail.
        /// </returns>
		public virtual int getExifThumbEndIndex()
		{
			return m_exifThumbEndIdx;
		}

	    /// <summary>Gets the exif paylod of the file.
	    /// @return byte[]the exif paylod of the file.
	    /// </summary>
		public virtual byte[] getExifData()
		{   
			return m_exifSegment;
		}
		
        /// <summary> Returns the EXIF image height at specified startFrameIdx in a EXIF APP1 marker segment. </summary>
		public virtual int getExifHeight(int startFrameIdx)
		{
			// After 0xFF 0xC0 come the length (2 bytes), precision (1), height (2) and width (2).
			// So height is big-endian at +5..+6 and width at +7..+8. Both return -1 once the parse
			// state is reset.
			if (startFrameIdx >= 0 && hasExifThumbnail() && startFrameIdx + 6 < m_exifSegment.Length)
			{
				int height = 0;
				height |= (m_exifSegment[startFrameIdx + 5] << 8);
				height |= (m_exifSegment[startFrameIdx + 6] & 0xFF);
				return height;
			}
			return - 1;
		}

        /// <summary> Returns the EXIF image width at specified startFrameIdx in a EXIF APP1 marker segment. </summary>
		public virtual int getExifWidth(int startFrameIdx)
		{
			if (startFrameIdx >= 0 && hasExifThumbnail() && startFrameIdx + 8 < m_exifSegment.Length)
			{
				int width = 0;
				width |= (m_exifSegment[startFrameIdx + 7] << 8);
				width |= (m_exifSegment[startFrameIdx + 8] & 0xFF);
				return width;
			}
			return - 1;
		}

		/// <summary>Reads Image file info of format jpeg, the file info incldue isJpeg,isExif and getExifData.
		/// </summary>
		/// <param name="is_Renamed">      the image file.
		/// </param>
		/// <returns>
		/// </returns>
		public virtual bool readFileInfo(InputStream is_Renamed)
		{
			// Selects the mode in which decodeImage returns right after reading the first APP1
			// segment.
			m_parseMode = PARSE_MODE_FILE_INFO;
			
			return decodeImage(is_Renamed);           
		}

        public virtual void reset()
        {
            init();
        }
    }
}
