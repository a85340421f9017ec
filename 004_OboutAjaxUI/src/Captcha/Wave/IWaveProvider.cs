/*
 * Stream-like contract for an audio source: it exposes its WaveFormat and fills a caller's buffer
 * from offset for up to count bytes, returning an int.
 */
namespace Obout.Ajax.UI.Captcha.Wave
{
	public interface IWaveProvider
	{
		WaveFormat WaveFormat { get;}
		int Read(byte[] buffer, int offset, int count);
	}
}
