/*
 * The WAV types the captcha's audio path names, handed on to the NAudio package: a reader of a
 * file, a writer to a stream whose Finish completes the header while the stream stays open, and
 * the format type.
 */
using System.IO;

namespace Obout.Ajax.UI.Captcha.Wave
{
	public class WaveFormat : NAudio.Wave.WaveFormat
	{
	}

	public class WaveFileReader : NAudio.Wave.WaveFileReader
	{
		public WaveFileReader(string waveFile) : base(waveFile)
		{
		}
	}

	public class WaveFileWriter : NAudio.Wave.WaveFileWriter
	{
		public WaveFileWriter(Stream outStream, NAudio.Wave.WaveFormat format) : base(outStream, format)
		{
		}

		public void Finish()
		{
			Flush();
		}
	}
}
