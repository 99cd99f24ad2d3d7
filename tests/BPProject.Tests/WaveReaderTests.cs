/*
 * Wav writes small PCM WAV files to the temp folder, and WaveReaderTests reads two of them with
 * Module1's reader in its required order: ConstructWaveFile, fopen into the first slot,
 * PrepareToRead, one ReadSample per sample, then CloseFiles. The test checks the counts, rate,
 * data offset, scaling and channel averaging, and that CloseFiles zeroes the FILE* slots.
 */
using System;
using System.IO;
using System.Text;
using BPProject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Writes the small WAV files that the tests read.
/// </summary>
static class Wav
{
    public static string Write(string name, int sampleRate, int channels, int bits, int[] values, bool extraChunk = false)
    {
        string path = Path.Combine(Path.GetTempPath(), "bpproject-" + name + ".wav");
        int bytes = bits / 8;
        using (var writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size counts the 4 bytes of WAVE, the 24-byte fmt chunk, the 8-byte data
            // header, 12 more for a LIST chunk, and then the samples.
            writer.Write(36 + (extraChunk ? 12 : 0) + values.Length * bytes);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)channels);
            writer.Write(sampleRate);
            writer.Write(sampleRate * channels * bytes);
            writer.Write((short)(channels * bytes));
            writer.Write((short)bits);
            if (extraChunk)
            {
                // Placing a LIST chunk between fmt and data makes the reader skip a chunk it does
                // not use.
                writer.Write(Encoding.ASCII.GetBytes("LIST"));
                writer.Write(4);
                writer.Write(Encoding.ASCII.GetBytes("INFO"));
            }
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(values.Length * bytes);
            foreach (int value in values)
            {
                // Only the low `bytes` bytes of each value are written, so 4194304 written as 24
                // bits is 00 00 40.
                writer.Write(BitConverter.GetBytes(value), 0, bytes);
            }
        }
        return path;
    }

    /// <summary>
    /// A song of the given beats at 8 kHz and 120 BPM: four tones, one a beat, over and over.
    /// </summary>
    public static string Song(string name, int beats)
    {
        int[] tones = { 440, 660, 550, 880 };
        int[] values = new int[beats * 4000];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = (int)(12000 * Math.Sin(2 * Math.PI * tones[i / 4000 % 4] * (i % 4000) / 8000.0));
        }
        return Write(name, 8000, 1, 16, values);
    }
}

public unsafe class WaveReaderTests
{
    [Fact]
    public void ReadsSixteenAndTwentyFourBitsAndAveragesChannelsThenCloses()
    {
        string mono16 = Wav.Write("mono16", 8000, 1, 16, new[] { 16384, -8192, 32767, -32768 });
        string stereo24 = Wav.Write("stereo24", 44100, 2, 24, new[] { 4194304, -2097152, -8388608, -4194304 }, true);
        WaveFile* sound = Module1.ConstructWaveFile((WaveFile*)Module1.newArray((uint)sizeof(WaveFile)));

        *(_iobuf**)sound = Module1.fopen(mono16, "rb");
        Module1.PrepareToRead(sound);
        // 16-bit values are divided by 32768: 16384 gives 0.5 and -8192 gives -0.25, while 32767
        // stays just under 1.
        Assert.Equal(4, *(int*)((nint)sound + 60));
        Assert.Equal(8000, *(int*)((nint)sound + 28));
        Assert.Equal(0.5f, Module1.ReadSample(sound));
        Assert.Equal(-0.25f, Module1.ReadSample(sound));
        Assert.Equal(32767f / 32768f, Module1.ReadSample(sound));
        Assert.Equal(-1f, Module1.ReadSample(sound));
        Module1.CloseFiles(sound);
        Assert.Equal(0, *(int*)sound);

        // Both FILE* slots are filled, so CloseFiles closes two whole 8-byte pointers.
        Module1.ConstructWaveFile(sound);
        *(_iobuf**)sound = Module1.fopen(stereo24, "rb");
        *(_iobuf**)((nint)sound + 40) = Module1.fopen(mono16, "rb");
        Module1.PrepareToRead(sound);
        // Four 24-bit values in two channels make two samples, and the data starts at 56, after
        // the 44-byte header plus the 12-byte LIST chunk.
        Assert.Equal(2, *(int*)((nint)sound + 60));
        Assert.Equal(56, *(int*)((nint)sound + 12));
        // (4194304 - 2097152) / 2 = 1048576, divided by 8388608, gives 0.125, and the second pair
        // averages to -6291456, which gives -0.75.
        Assert.Equal(0.125f, Module1.ReadSample(sound));
        Assert.Equal(-0.75f, Module1.ReadSample(sound));
        Module1.CloseFiles(sound);
        Assert.Equal(0, *(int*)sound);
        Assert.Equal(0, *(int*)((nint)sound + 40));
        Module1.deleteArray(sound);
    }
}
