using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using MathNet.Numerics.IntegralTransforms;

namespace BPProject;

/// <summary>
/// The WAV reader's record, used only as WaveFile* through byte offsets: 0 the input FILE*, 8 the
/// chunk position, 12 the start of the samples, 16 and 20 the chunk id and size, 24 to 39 the fmt
/// chunk, 40 the output FILE*, 56 the data buffer, 60 the number of samples.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct WaveFile
{
}

/// <summary>
/// The C library's FILE, only ever handled through a pointer.
/// </summary>
internal struct _iobuf
{
}

internal unsafe partial class Module1
{
    /// <summary>
    /// The record that loadMusicToArray reads.
    /// </summary>
    internal static WaveFile* sound;

    [DllImport("libc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern _iobuf* fopen(string filename, string mode);

    [DllImport("libc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int fputc(int character, _iobuf* stream);

    /// <param name="sound">A value of type WaveFile*</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void LoadData(WaveFile* sound)
    {
        uint size = (uint)(*(int*)((nint)sound + 20));
        byte* data = (byte*)newArray(size);
        for (uint index = 0u; index < size; index = index + 1u)
        {
            data[index] = (byte)fgetc(*(_iobuf**)sound);
        }
        *(byte**)((nint)sound + 56) = data;
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <param name="value">A value of type ushort</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void WriteWord(WaveFile* sound, ushort value)
    {
        fputc(value & 255, *(_iobuf**)((nint)sound + 40));
        fputc(value >> 8, *(_iobuf**)((nint)sound + 40));
    }

    /// <param name="sound">A value of type WaveFile*</param>
    /// <param name="value">A value of type uint</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void WriteDword(WaveFile* sound, uint value)
    {
        WriteWord(sound, (ushort)(value & 65535u));
        WriteWord(sound, (ushort)(value >> 16));
    }

    /// <param name="frame">A value of type int</param>
    /// <param name="frameWidth">A value of type double</param>
    /// <param name="numOfSamples">A value of type int</param>
    /// <returns>The return value type is int: the frame's first sample, at most numOfSamples</returns>
    internal static int frameStart(int frame, double frameWidth, int numOfSamples)
    {
        int start = (int)floor(frame * frameWidth);
        if (start > numOfSamples)
        {
            start = numOfSamples;
        }
        int result = start;
        return result;
    }

    /// <param name="minutes">A value of type int</param>
    /// <param name="seconds">A value of type int</param>
    /// <param name="numOfFramesPerBeat">A value of type int</param>
    /// <param name="bpm">A value of type int</param>
    /// <param name="numOfFilter">A value of type int</param>
    /// <param name="inputFile">A value of type string</param>
    /// <param name="outputFile">A value of type string</param>
    /// <param name="lengthen">A value of type bool</param>
    /// <returns>The return value type is int: 0, or the error code that MyForm.getStr names</returns>
    internal static unsafe int logic(int minutes, int seconds, int numOfFramesPerBeat, int bpm, int numOfFilter, string inputFile, string outputFile, bool lengthen)
    {
        int result;
        if (minutes < 0 || minutes > 10)
        {
            result = 7;
        }
        else if (seconds < 0 || seconds > 59)
        {
            result = 8;
        }
        else if (bpm < 50 || bpm > 200)
        {
            result = 9;
        }
        else if (numOfFramesPerBeat < 2 || numOfFramesPerBeat > 64 || numOfFramesPerBeat % 2 != 0)
        {
            result = 10;
        }
        else if (numOfFilter < 1 || numOfFilter > 128)
        {
            result = 11;
        }
        else
        {
            sound = ConstructWaveFile((WaveFile*)newArray((uint)sizeof(WaveFile)));
            *(_iobuf**)sound = fopen(inputFile, "rb");
            if (*(_iobuf**)sound == null)
            {
                result = 1;
            }
            else
            {
                PrepareToRead(sound);
                result = retarget(minutes, seconds, numOfFramesPerBeat, bpm, numOfFilter, outputFile, lengthen);
            }
            CloseFiles(sound);
            deleteArray(sound);
            sound = null;
        }
        return result;
    }

    /// <param name="minutes">A value of type int</param>
    /// <param name="seconds">A value of type int</param>
    /// <param name="numOfFramesPerBeat">A value of type int</param>
    /// <param name="bpm">A value of type int</param>
    /// <param name="numOfFilter">A value of type int</param>
    /// <param name="outputFile">A value of type string</param>
    /// <param name="lengthen">A value of type bool</param>
    /// <returns>The return value type is int</returns>
    internal static unsafe int retarget(int minutes, int seconds, int numOfFramesPerBeat, int bpm, int numOfFilter, string outputFile, bool lengthen)
    {
        int result;
        int numOfSamples = *(int*)((nint)sound + 60);
        int sampleRate = *(int*)((nint)sound + 28);
        int target = convertTimeToSamples(minutes, seconds, sampleRate / 1000d);
        double frameWidth = sampleRate * 60d / bpm / numOfFramesPerBeat;
        int frames = 0;
        if (frameWidth >= 2d)
        {
            frames = calculationFrames(frameWidth, numOfSamples, frameWidth);
        }
        // A jump leaves the start of one whole beat for the start of another: shorten skips
        // beatsToJump beats in one jump, and lengthen repeats them.
        int beats = frames / numOfFramesPerBeat;
        int beatsToJump = (int)round(fabs(target - numOfSamples) / (frameWidth * numOfFramesPerBeat));
        if (numOfSamples <= 0)
        {
            result = 5;
        }
        else if (!lengthen && (target == 0 || target >= numOfSamples))
        {
            result = 2;
        }
        else if (lengthen && target <= numOfSamples)
        {
            result = 3;
        }
        else if (beats < 2 || (!lengthen && beatsToJump > beats - 2))
        {
            result = 6;
        }
        else
        {
            *(_iobuf**)((nint)sound + 40) = fopen(outputFile, "wb");
            if (*(_iobuf**)((nint)sound + 40) == null)
            {
                result = 4;
            }
            else
            {
                double* samples = (double*)newArray((uint)(numOfSamples * sizeof(double)));
                loadMusicToArray(samples);
                MyForm.setValueForBar(10);
                double** coefficients = calculateCoefficients(samples, numOfSamples, sampleRate, frameWidth, frames, numOfFilter);
                double** matrix = calculateMatrix(coefficients, frames, numOfFilter);
                for (int frame = 0; frame < frames; frame = frame + 1)
                {
                    deleteArray(coefficients[frame]);
                }
                deleteArray(coefficients);
                MyForm.setValueForBar(70);
                int pathLen = frames + (lengthen ? beatsToJump : -beatsToJump) * numOfFramesPerBeat;
                int* path = createPath(matrix, frames, numOfFramesPerBeat, beatsToJump, lengthen, pathLen);
                MyForm.setValueForBar(80);
                writeWave(samples, numOfSamples, path, pathLen, frameWidth, sampleRate);
                deleteArray(samples);
                MyForm.setValueForBar(90);
                MyForm.path = path;
                MyForm.pathLen = pathLen;
                MyForm.matrix = matrix;
                MyForm.heightForImage = MyForm.heightForImage + frames;
                result = 0;
            }
        }
        return result;
    }

    /// <param name="samples">A value of type double*</param>
    /// <param name="numOfSamples">A value of type int</param>
    /// <param name="sampleRate">A value of type int</param>
    /// <param name="frameWidth">A value of type double</param>
    /// <param name="frames">A value of type int</param>
    /// <param name="numOfFilter">A value of type int</param>
    /// <returns>The return value type is double**: numOfFilter coefficients for each frame</returns>
    internal static unsafe double** calculateCoefficients(double* samples, int numOfSamples, int sampleRate, double frameWidth, int frames, int numOfFilter)
    {
        int frameLength = (int)frameWidth;
        double** coefficients = create2DArray(frames, numOfFilter);
        double* spectrum = (double*)newArray((uint)(frameLength * sizeof(double)));
        Complex[] bins = new Complex[frameLength];
        for (int frame = 0; frame < frames; frame = frame + 1)
        {
            int start = frameStart(frame, frameWidth, numOfSamples);
            for (int index = 0; index < frameLength; index = index + 1)
            {
                double value = 0d;
                if (start + index < numOfSamples)
                {
                    value = samples[start + index] * hamming(index, frameWidth);
                }
                bins[index] = new Complex(value, 0d);
            }
            Fourier.Forward(bins, FourierOptions.Matlab);
            for (int index = 0; index < frameLength; index = index + 1)
            {
                spectrum[index] = bins[index].Magnitude;
            }
            for (int m = 0; m < numOfFilter; m = m + 1)
            {
                coefficients[frame][m] = GetCoefficient(spectrum, (uint)sampleRate, (uint)numOfFilter, (uint)frameLength, (uint)m);
            }
            MyForm.setValueForBar(10 + 50 * frame / frames);
        }
        deleteArray(spectrum);
        double** result = coefficients;
        return result;
    }

    /// <param name="coefficients">A value of type double**</param>
    /// <param name="frames">A value of type int</param>
    /// <param name="numOfFilter">A value of type int</param>
    /// <returns>The return value type is double**: the Euclidean distance of each pair of frames</returns>
    internal static unsafe double** calculateMatrix(double** coefficients, int frames, int numOfFilter)
    {
        double** matrix = create2DArray(frames, frames);
        for (int row = 0; row < frames; row = row + 1)
        {
            for (int column = 0; column < frames; column = column + 1)
            {
                double sum = 0d;
                for (int m = 0; m < numOfFilter; m = m + 1)
                {
                    double difference = coefficients[row][m] - coefficients[column][m];
                    sum = sum + difference * difference;
                }
                matrix[row][column] = sqrt(sum);
            }
        }
        double** result = matrix;
        return result;
    }

    /// <param name="matrix">A value of type double**</param>
    /// <param name="numOfFramesPerBeat">A value of type int</param>
    /// <param name="firstBeat">A value of type int</param>
    /// <param name="lastBeat">A value of type int</param>
    /// <param name="distance">A value of type int: beats forward, or back when negative</param>
    /// <returns>The return value type is int: the beat whose jump lands on the most alike beat</returns>
    internal static unsafe int findJump(double** matrix, int numOfFramesPerBeat, int firstBeat, int lastBeat, int distance)
    {
        int bestBeat = firstBeat;
        double bestDifference = -1d;
        for (int beat = firstBeat; beat <= lastBeat; beat = beat + 1)
        {
            double difference = 0d;
            for (int frame = beat * numOfFramesPerBeat; frame < (beat + 1) * numOfFramesPerBeat; frame = frame + 1)
            {
                difference = difference + matrix[frame][frame + distance * numOfFramesPerBeat];
            }
            if (bestDifference < 0d || difference < bestDifference)
            {
                bestDifference = difference;
                bestBeat = beat;
            }
        }
        int result = bestBeat;
        return result;
    }

    /// <param name="matrix">A value of type double**</param>
    /// <param name="frames">A value of type int</param>
    /// <param name="numOfFramesPerBeat">A value of type int</param>
    /// <param name="beatsToJump">A value of type int</param>
    /// <param name="lengthen">A value of type bool</param>
    /// <param name="pathLen">A value of type int</param>
    /// <returns>The return value type is int*: the original frame that each frame of the edited song plays</returns>
    internal static unsafe int* createPath(double** matrix, int frames, int numOfFramesPerBeat, int beatsToJump, bool lengthen, int pathLen)
    {
        int* path = (int*)newArray((uint)(pathLen * sizeof(int)));
        int beats = frames / numOfFramesPerBeat;
        int jumps = 1;
        if (lengthen)
        {
            // One jump back repeats at most beats - 1 beats.
            jumps = calculationMultiple(beats - 1, beatsToJump);
        }
        int count = 0;
        int beat = 0;
        for (int jump = 0; jump <= jumps; jump = jump + 1)
        {
            int endFrame = frames;
            int landing = 0;
            if (jump < jumps)
            {
                int distance, source;
                if (lengthen)
                {
                    distance = -(beatsToJump / jumps + (jump < beatsToJump % jumps ? 1 : 0));
                    source = findJump(matrix, numOfFramesPerBeat, Math.Max(beat + 1, -distance), beats - 1, distance);
                }
                else
                {
                    distance = beatsToJump;
                    source = findJump(matrix, numOfFramesPerBeat, 1, beats - 1 - distance, distance);
                }
                endFrame = source * numOfFramesPerBeat;
                landing = source + distance;
            }
            for (int frame = beat * numOfFramesPerBeat; frame < endFrame; frame = frame + 1)
            {
                path[count] = frame;
                count = count + 1;
            }
            beat = landing;
        }
        int* result = path;
        return result;
    }

    /// <param name="samples">A value of type double*</param>
    /// <param name="numOfSamples">A value of type int</param>
    /// <param name="path">A value of type int*</param>
    /// <param name="pathLen">A value of type int</param>
    /// <param name="frameWidth">A value of type double</param>
    /// <param name="sampleRate">A value of type int</param>
    /// <returns>The return value type is void</returns>
    internal static unsafe void writeWave(double* samples, int numOfSamples, int* path, int pathLen, double frameWidth, int sampleRate)
    {
        uint dataSize = 0u;
        for (int index = 0; index < pathLen; index = index + 1)
        {
            dataSize = dataSize + 2u * (uint)(frameStart(path[index] + 1, frameWidth, numOfSamples) - frameStart(path[index], frameWidth, numOfSamples));
        }
        // "RIFF", "WAVE", a 16-byte "fmt " chunk (PCM, one channel, 16 bits) and the "data" chunk.
        WriteDword(sound, 1179011410u);
        WriteDword(sound, 36u + dataSize);
        WriteDword(sound, 1163280727u);
        WriteDword(sound, 544501094u);
        WriteDword(sound, 16u);
        WriteWord(sound, 1);
        WriteWord(sound, 1);
        WriteDword(sound, (uint)sampleRate);
        WriteDword(sound, (uint)sampleRate * 2u);
        WriteWord(sound, 2);
        WriteWord(sound, 16);
        WriteDword(sound, 1635017060u);
        WriteDword(sound, dataSize);
        for (int index = 0; index < pathLen; index = index + 1)
        {
            int endSample = frameStart(path[index] + 1, frameWidth, numOfSamples);
            for (int sample = frameStart(path[index], frameWidth, numOfSamples); sample < endSample; sample = sample + 1)
            {
                int value = (int)round(samples[sample] * 32768d);
                if (value > 32767)
                {
                    value = 32767;
                }
                if (value < -32768)
                {
                    value = -32768;
                }
                WriteWord(sound, (ushort)value);
            }
        }
    }
}
