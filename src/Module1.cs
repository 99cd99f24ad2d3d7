using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace BPProject;

internal unsafe partial class Module1
{
    /// <summary>
    /// Math imports bind to libm.so.6 and the stream and memory imports to libc, so these libraries
    /// must be present at run time.
    /// </summary>
    [DllImport("libm.so.6", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double fabs(double x);

    /// <summary>
    /// Memory from newArray must be released through this import.
    /// </summary>
    [DllImport("libc", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void deleteArray(void* memory);

    [DllImport("libc", EntryPoint = "malloc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* newArray(uint size);

    [DllImport("libm.so.6", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double cos(double x);

    [DllImport("libm.so.6", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double log(double x);

    [DllImport("libm.so.6", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double pow(double x, double y);

    [DllImport("libm.so.6", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double sqrt(double x);

    [DllImport("libc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int fclose(_iobuf* stream);

    [DllImport("libc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int fseek(_iobuf* stream, int offset, int origin);

    [DllImport("libm.so.6", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double round(double x);

    [DllImport("libc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int ftell(_iobuf* stream);

    [DllImport("libm.so.6", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern double floor(double x);

    [DllImport("libc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int fgetc(_iobuf* stream);

    internal static int calculationRepetitionOfBeats(int num, int diff, int maxValue)
    {
        // A remainder of 0 counts as a full diff. Example: num 10 and diff 4 give 2 * 10 = 20,
        // which is then capped at maxValue. A diff of 0 throws DivideByZeroException.
        int repetition = num % diff;
        if (repetition == 0)
        {
            repetition = diff;
        }
        repetition = repetition * num;
        if (maxValue < repetition)
        {
            repetition = maxValue;
        }
        // The lower clamp runs last, so a negative maxValue yields 0.
        if (0 > repetition)
        {
            repetition = 0;
        }
        int result = repetition;
        return result;
    }

    internal static int calculationMultiple(double maxValue, int requiredValue)
    {
        int multiple = 1;
        // Returns the smallest multiple, at least 1, whose product reaches requiredValue: 2.5 and
        // 6 give 3. maxValue must be positive whenever requiredValue exceeds it, or the loop never
        // ends.
        while (requiredValue > maxValue * multiple)
        {
            multiple = multiple + 1;
        }
        int result = multiple;
        return result;
    }

    /// <param name="startValue">A value of type double</param>
    /// <param name="endValue">A value of type int</param>
    /// <param name="addingValue">A value of type double</param>
    /// <returns>The return value type is int</returns>
    internal static int calculationFrames(double startValue, int endValue, double addingValue)
    {
        int frames = 1;
        // The starting point counts as a frame. Example: start 0, end 10 and step 4 pass 4, 8 and
        // 12, returning 4. addingValue must be positive while startValue is below endValue.
        while (startValue < endValue)
        {
            startValue = startValue + addingValue;
            frames = frames + 1;
        }
        int result = frames;
        return result;
    }

    /// <param name="numOfElement">A value of type int</param>
    /// <param name="frameWidth">A value of type double</param>
    /// <returns>The return value type is double</returns>
    internal static double hamming(int numOfElement, double frameWidth)
    {
        // Hamming window: the value is 0.08 at n = 0 and n = frameWidth - 1 and 1.0 at the centre.
        // A frameWidth of 1 divides by zero.
        double result = 0.54 - 0.46 * cos(2d * Math.PI * numOfElement / (frameWidth - 1d));
        return result;
    }

    /// <param name="testedValue">A value of type int</param>
    /// <param name="requiredValue">A value of type int</param>
    /// <returns>The return value type is int</returns>
    internal static int checkStartNextBeat(int testedValue, int requiredValue)
    {
        int nextBeat;
        if (testedValue == requiredValue)
        {
            nextBeat = testedValue;
        }
        else
        {
            nextBeat = requiredValue;
        }
        return nextBeat;
    }

    /// <param name="x">A value of type float</param>
    /// <returns>The return value type is float</returns>
    internal static float sqrtf(float x)
    {
        float result = (float)sqrt((double)x);
        return result;
    }

    /// <param name="x">A value of type float</param>
    /// <returns>The return value type is float</returns>
    internal static float sqrt(float x)
    {
        float result = sqrtf(x);
        return result;
    }

    /// <param name="spectralData">A value of type double*</param>
    /// <param name="samplingRate">A value of type uint</param>
    /// <param name="NumFilters">A value of type uint</param>
    /// <param name="binSize">A value of type uint</param>
    /// <param name="m">A value of type uint</param>
    /// <returns>The return value type is double</returns>
    internal static unsafe double GetCoefficient(double* spectralData, uint samplingRate, uint NumFilters, uint binSize, uint m)
    {
        double filterSum;
        uint bin, filter;
        double normalization = 0d;
        double total = 0d;
        filterSum = 0d;
        double result;
        if (m >= NumFilters)
        {
            result = 0d;
        }
        else
        {
            normalization = NormalizationFactor((int)NumFilters, (int)m);
            for (filter = 1u; filter <= NumFilters; filter = filter + 1u)
            {
                filterSum = 0d;
                // binSize must be at least 1, since binSize - 1u wraps for 0. The last bin is
                // never summed.
                for (bin = 0u; bin < binSize - 1u; bin = bin + 1u)
                {
                    filterSum = filterSum + fabs(spectralData[bin] * GetFilterParameter(samplingRate, binSize, bin, filter));
                }
                // A zero sum stays 0 rather than reaching log, which would return negative
                // infinity.
                if (filterSum > 0d)
                {
                    filterSum = log(filterSum);
                }
                // DCT-II term for coefficient m, sampled at filter - 0.5.
                filterSum = filterSum * cos(m * Math.PI / NumFilters * (filter - 0.5));
                total = total + filterSum;
            }
            normalization = normalization * total;
            result = normalization;
        }
        return result;
    }

    /// <param name="NumFilters">A value of type int</param>
    /// <param name="m">A value of type int</param>
    /// <returns>The return value type is double</returns>
    internal static double NormalizationFactor(int NumFilters, int m)
    {
        double factor = 0d;
        if (m == 0)
        {
            // The float cast selects the float sqrt overload, so the factor has float precision.
            // Example: 20 filters give about 0.2236 for m = 0 and 0.3162 otherwise.
            factor = sqrt((float)(1d / NumFilters));
        }
        else
        {
            factor = sqrt((float)(2d / NumFilters));
        }
        double result = factor;
        return result;
    }

    /// <param name="samplingRate">A value of type uint</param>
    /// <param name="binSize">A value of type uint</param>
    /// <param name="frequencyBand">A value of type uint</param>
    /// <param name="filterBand">A value of type uint</param>
    /// <returns>The return value type is double</returns>
    internal static double GetFilterParameter(uint samplingRate, uint binSize, uint frequencyBand, uint filterBand)
    {
        double frequency;
        double parameter = 0d;
        // This is uint arithmetic, so it truncates before becoming a double. Example: bin 3 at
        // 44100 Hz over 1024 bins gives 132300 / 1024 = 129, not 129.2.
        frequency = frequencyBand * samplingRate / binSize;
        double nextCenter, center;
        // For filterBand 0, filterBand - 1u wraps to uint.MaxValue. GetCoefficient starts filters
        // at 1.
        double previousCenter = GetCenterFrequency(filterBand - 1u);
        center = GetCenterFrequency(filterBand);
        nextCenter = GetCenterFrequency(filterBand + 1u);
        // This is a triangular weight. It rises from 0 at the previous centre to the magnitude
        // factor at this centre, then falls back to 0 at the next centre. Frequencies at or above
        // samplingRate match no branch and stay 0.
        if (frequency >= 0d && frequency < previousCenter)
        {
            parameter = 0d;
        }
        else if (frequency >= previousCenter && frequency < center)
        {
            parameter = (frequency - previousCenter) / (center - previousCenter);
            parameter = parameter * GetMagnitudeFactor(filterBand);
        }
        else if (frequency >= center && frequency < nextCenter)
        {
            parameter = (frequency - nextCenter) / (center - nextCenter);
            parameter = parameter * GetMagnitudeFactor(filterBand);
        }
        else if (frequency >= nextCenter && frequency < samplingRate)
        {
            parameter = 0d;
        }
        double result = parameter;
        return result;
    }

    /// <param name="filterBand">A value of type uint</param>
    /// <returns>The return value type is double</returns>
    internal static double GetMagnitudeFactor(uint filterBand)
    {
        double factor = 0d;
        // Bands 1 to 14 share a fixed height. Bands 15 to 48 get 2 divided by the triangle's base
        // width. Any other band gets 0 and contributes nothing.
        if (filterBand >= 1u && filterBand <= 14u)
        {
            factor = 0.015;
        }
        else if (filterBand >= 15u && filterBand <= 48u)
        {
            factor = 2d / (GetCenterFrequency(filterBand + 1u) - GetCenterFrequency(filterBand - 1u));
        }
        double result = factor;
        return result;
    }

    /// <param name="filterBand">A value of type uint</param>
    /// <returns>The return value type is double</returns>
    internal static double GetCenterFrequency(uint filterBand)
    {
        double frequency = 0d;
        double result;
        if (filterBand == 0u)
        {
            frequency = 0d;
        }
        else if (filterBand >= 1u && filterBand <= 14u)
        {
            // Bands 1 to 14 are 200/3 Hz apart, so band 14 is about 933.3 Hz. Above that, each
            // band is 1.0711703 times the previous one: about 1149.8 Hz at band 15 and about 11.1
            // kHz at band 48.
            frequency = 200d * filterBand / 3d;
        }
        else
        {
            double exponent = filterBand - 14d;
            frequency = pow(1.0711703, exponent);
            frequency = frequency * 1073.4;
        }
        result = frequency;
        return result;
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is WaveFile*</returns>
    internal static unsafe WaveFile* ConstructWaveFile(WaveFile* sound)
    {
        // Zeroing first means CloseFiles, FreeData and ReadChunks see empty handles rather than
        // leftover memory.
        ResetWaveFile(sound);
        return sound;
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void ResetWaveFile(WaveFile* sound)
    {
        *(int*)sound = 0;
        *(int*)((nint)sound + 40) = 0;
        *(int*)((nint)sound + 8) = 0;
        *(int*)((nint)sound + 12) = 0;
        *(int*)((nint)sound + 48) = 0;
        *(int*)((nint)sound + 28) = 0;
        *(int*)((nint)sound + 56) = 0;
        *(int*)((nint)sound + 64) = 0;
        *(int*)((nint)sound + 60) = 0;
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void PrepareToRead(WaveFile* sound)
    {
        ReadChunks(sound, 1);
        // Origin 0 is SEEK_SET. If no data chunk was accepted, offset 12 stays 0 and reading
        // starts at the beginning of the file.
        fseek(*(_iobuf**)sound, *(int*)((nint)sound + 12), 0);
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is float</returns>
    internal static unsafe float ReadSample(WaveFile* sound)
    {
        int value;
        float sum;
        float result;
        // With zero channels the division below would be by zero, so 0 is returned instead.
        if (*(ushort*)((nint)sound + 26) == 0)
        {
            result = 0f;
        }
        else
        {
            sum = 0f;
            value = 0;
            for (int channel = 0; channel < *(ushort*)((nint)sound + 26); channel = channel + 1)
            {
                if (*(ushort*)((nint)sound + 38) == 8)
                {
                    value = fgetc(*(_iobuf**)sound);
                    value = value & 255;
                    // Unsigned 8-bit samples are centred on 128: 0 maps to -1.0 and 255 to about
                    // 0.992.
                    sum = (float)(sum + (value - 128) / 128d);
                }
                if (*(ushort*)((nint)sound + 38) == 16)
                {
                    value = fgetc(*(_iobuf**)sound);
                    value = value & 255;
                    // Casting the high byte to sbyte sign-extends it, so the bytes 0x00 0x80 give
                    // -32768, which maps to -1.0. The low byte is masked because fgetc returns -1
                    // at end of file.
                    value = value | (sbyte)fgetc(*(_iobuf**)sound) << 8;
                    sum = (float)(sum + value / 32768d);
                }
                if (*(ushort*)((nint)sound + 38) == 24)
                {
                    value = fgetc(*(_iobuf**)sound);
                    value = value & 255;
                    value = value | (fgetc(*(_iobuf**)sound) & 255) << 8;
                    value = value | (sbyte)fgetc(*(_iobuf**)sound) << 16;
                    sum = (float)(sum + value / 8388608d);
                }
            }
            // The channels are averaged. A bit depth other than 8, 16 or 24 adds nothing, so such
            // data reads as 0.
            sum = sum / *(ushort*)((nint)sound + 26);
            result = sum;
        }
        return result;
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void CloseFiles(WaveFile* sound)
    {
        // Each handle is zeroed after closing, so a repeated call closes nothing twice.
        if (*(int*)sound != 0)
        {
            fclose(*(_iobuf**)sound);
            *(int*)sound = 0;
        }
        if (*(int*)((nint)sound + 40) != 0)
        {
            fclose(*(_iobuf**)((nint)sound + 40));
            *(int*)((nint)sound + 40) = 0;
        }
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void FreeData(WaveFile* sound)
    {
        // The pointer is zeroed after freeing, so a repeated call frees nothing twice.
        if (*(int*)((nint)sound + 56) != 0)
        {
            deleteArray(*(void**)((nint)sound + 56));
            *(int*)((nint)sound + 56) = 0;
        }
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <param name="readmode">A value of type int</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void ReadChunks(WaveFile* sound, int readmode)
    {
        if (*(int*)sound != 0)
        {
            // Origin 2 is SEEK_END, so ftell here gives the file size that bounds every chunk.
            // Scanning starts at offset 12.
            fseek(*(_iobuf**)sound, 0, 2);
            uint fileSize = (uint)ftell(*(_iobuf**)sound);
            *(int*)((nint)sound + 8) = 12;
            *(int*)((nint)sound + 12) = 0;
            *(int*)((nint)sound + 20) = 4;
            // The size at offset 20 is preset to 4 only so the first pass gets in. Afterwards the
            // scan ends when a chunk size reads as 0 or the position reaches the end of the file.
            while ((uint)(*(int*)((nint)sound + 8)) > 8u && (uint)(*(int*)((nint)sound + 8)) < fileSize && *(int*)((nint)sound + 20) != 0)
            {
                fseek(*(_iobuf**)sound, *(int*)((nint)sound + 8), 0);
                *(int*)((nint)sound + 16) = (int)ReadChunkId(sound);
                *(int*)((nint)sound + 20) = (int)ReadDword(sound);
                // The body is parsed only when its size exceeds 4 and it ends before the end of
                // the file. Otherwise it is skipped, but the position still advances by the size
                // plus the 8-byte id-and-size header.
                if ((uint)(*(int*)((nint)sound + 20)) > 4u && (uint)(*(int*)((nint)sound + 8) + *(int*)((nint)sound + 20)) < fileSize)
                {
                    // On either id, six fields are read in this fixed order (word, word, dword,
                    // dword, word, word) into offsets 24 to 38. ReadSample and the count below
                    // depend on offsets 26 and 38.
                    if (*(int*)((nint)sound + 16) == 544501094 || *(int*)((nint)sound + 16) == 1718449184)
                    {
                        *(ushort*)((nint)sound + 24) = ReadWord(sound);
                        *(ushort*)((nint)sound + 26) = ReadWord(sound);
                        *(int*)((nint)sound + 28) = (int)ReadDword(sound);
                        *(int*)((nint)sound + 32) = (int)ReadDword(sound);
                        *(ushort*)((nint)sound + 36) = ReadWord(sound);
                        *(ushort*)((nint)sound + 38) = ReadWord(sound);
                    }
                    if (*(int*)((nint)sound + 16) == 1635017060 || *(int*)((nint)sound + 16) == 1684108385)
                    {
                        // A data chunk is used only after a header chunk has set offset 28 to
                        // non-zero, so a data chunk placed before the header is ignored.
                        if ((uint)(*(int*)((nint)sound + 28)) > 0u)
                        {
                            if (readmode == 0)
                            {
                                LoadData(sound);
                            }
                            // Bits are divided by 8 with integer division, so the 8-bit minimum
                            // keeps that divisor non-zero, and the channel check guards the second
                            // division. Example: 1000 bytes, 16 bits and 2 channels give 1000 / 2
                            // / 2 = 250.
                            if (readmode == 1 && *(ushort*)((nint)sound + 38) >= 8 && *(ushort*)((nint)sound + 26) != 0)
                            {
                                *(int*)((nint)sound + 60) = (int)((uint)(*(int*)((nint)sound + 20)) / (uint)(*(ushort*)((nint)sound + 38) / 8) / *(ushort*)((nint)sound + 26));
                                *(int*)((nint)sound + 12) = *(int*)((nint)sound + 8) + 8;
                            }
                        }
                    }
                }
                *(int*)((nint)sound + 8) = *(int*)((nint)sound + 8) + (*(int*)((nint)sound + 20) + 8);
            }
        }
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is ushort</returns>
    internal static unsafe ushort ReadWord(WaveFile* sound)
    {
        // Bytes are assembled little-endian. At end of file, fgetc's -1 makes the result all ones.
        ushort value = (ushort)fgetc(*(_iobuf**)sound);
        value = (ushort)(value | fgetc(*(_iobuf**)sound) << 8);
        ushort result = value;
        return result;
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is uint</returns>
    internal static unsafe uint ReadDword(WaveFile* sound)
    {
        uint value = (uint)fgetc(*(_iobuf**)sound);
        value = value | (uint)(fgetc(*(_iobuf**)sound) << 8);
        value = value | (uint)(fgetc(*(_iobuf**)sound) << 16);
        value = value | (uint)(fgetc(*(_iobuf**)sound) << 24);
        uint result = value;
        return result;
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is uint</returns>
    internal static unsafe uint ReadChunkId(WaveFile* sound)
    {
        // The first byte read lands in the lowest bits, so the ids compare against the file's
        // bytes in order.
        uint value = (uint)fgetc(*(_iobuf**)sound);
        value = value | (uint)(fgetc(*(_iobuf**)sound) << 8);
        value = value | (uint)(fgetc(*(_iobuf**)sound) << 16);
        value = value | (uint)(fgetc(*(_iobuf**)sound) << 24);
        uint result = value;
        return result;
    }

    /// <param name="num">A value of type double</param>
    /// <returns>The return value type is int</returns>
    internal static int half(double num)
    {
        // libm round sends halves away from zero, so half(5) is 3 and half(-5) is -3.
        int result = (int)round(num / 2d);
        return result;
    }

    /// <param name="num">A value of type double</param>
    /// <returns>The return value type is double</returns>
    internal static double roundNum(double num)
    {
        double rounded;
        // Rounds up unless the fractional part is under 0.09: 2.05 gives 2 and 2.1 gives 3. Whole
        // numbers are unchanged.
        if (num - floor(num) < 0.09)
        {
            rounded = floor(num);
        }
        else
        {
            rounded = floor(num) + 1d;
        }
        return rounded;
    }

    /// <param name="numOfRows">A value of type int</param>
    /// <param name="numOfColumn">A value of type int</param>
    /// <returns>The return value type is double**</returns>
    internal static unsafe double** create2DArray(int numOfRows, int numOfColumn)
    {
        int row;
        double** rows;
        int rowBytes;
        // A count above the limit, including a negative one through the uint cast, becomes a
        // request for uint.MaxValue bytes. The blocks come from malloc uninitialised and must be
        // released through deleteArray, each row before the row table.
        if ((uint)numOfRows <= 1073741823u)
        {
            rowBytes = numOfRows * sizeof(double*);
        }
        else
        {
            rowBytes = -1;
        }
        rows = (double**)newArray((uint)rowBytes);
        for (row = 0; row < numOfRows; row = row + 1)
        {
            int columnBytes;
            if ((uint)numOfColumn <= 536870911u)
            {
                columnBytes = numOfColumn * sizeof(double);
            }
            else
            {
                columnBytes = -1;
            }
            double* values = (double*)newArray((uint)columnBytes);
            *(double**)((nint)rows + row * sizeof(double*)) = values;
        }
        double** result = rows;
        return result;
    }

    /// <param name="maxValue">A value of type int</param>
    /// <param name="setValue">A value of type double</param>
    /// <param name="array1D">A value of type double*</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void fill1DArray(int maxValue, double setValue, double* array1D)
    {
        for (int index = 0; index < maxValue; index = index + 1)
        {
            array1D[index] = setValue;
        }
    }

    /// <param name="minutes">A value of type int</param>
    /// <param name="seconds">A value of type int</param>
    /// <param name="frequency">A value of type double</param>
    /// <returns>The return value type is int</returns>
    internal static int convertTimeToSamples(int minutes, int seconds, double frequency)
    {
        int samples;
        // frequency is per millisecond. Example: 1 min 30 s at 44.1 gives 90000 * 44.1 = 3969000
        // samples.
        double milliseconds = (minutes * 60d + seconds) * 1000d;
        samples = (int)round(milliseconds * frequency);
        return samples;
    }

    /// <param name="samples">A value of type double*</param>
    /// <returns>The return value type is int</returns>
    internal static unsafe int loadMusicToArray(double* samples)
    {
        int count = 0;
        uint index;
        double sample = 0d;
        // The count at offset 60 is set only by ReadChunks in read mode 1, through PrepareToRead,
        // which also seeks to the data. samples must hold that many doubles.
        for (index = 0u; index < (uint)(*(int*)((nint)sound + 60)); index = index + 1u)
        {
            sample = ReadSample(sound);
            samples[count] = sample;
            count = count + 1;
        }
        int result = count;
        return result;
    }

    /// <param name="args">A value of type string[]</param>
    /// <returns>The return value type is int</returns>
    [STAThread]
    internal static int Main(string[] args)
    {
        // Both calls must run before the first window is created, and
        // SetCompatibleTextRenderingDefault throws if called later.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // The form is disposed once Run returns, and the exit code is always 0.
        using (MyForm form = new MyForm())
        {
            Application.Run(form);
        }
        int exitCode = 0;
        return exitCode;
    }
}
