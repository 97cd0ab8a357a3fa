using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays sound effects and background music by name. There is no audio device here: it keeps
/// what plays (the effects and the BGM of each channel) so the host can show it.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SOUND_KIND
	{
		BGM_00,
	}

	// Effects playing now, each name once.
	private List<string> m_PlayingSE = new List<string>();
	// Effects started since the last TakeStartedSE, in order.
	private List<string> m_StartedSE = new List<string>();
	// The BGM playing on each channel.
	private Dictionary<SOUND_KIND, string> m_BGM = new Dictionary<SOUND_KIND, string>();

	private void Awake()
	{
		App.Sound = this;
	}

	public void PlaySE(string name)
	{
		// Playing an effect that already plays restarts it.
		if (!m_PlayingSE.Contains(name))
		{
			m_PlayingSE.Add(name);
		}
		m_StartedSE.Add(name);
	}

	public void StopSE(string name)
	{
		m_PlayingSE.Remove(name);
	}

	public bool IsPlayingSE(string name)
	{
		return m_PlayingSE.Contains(name);
	}

	public void PlayBGM(string name, float fadeTime, SOUND_KIND kind)
	{
		// The fade has no device to act on; the new BGM replaces the channel's one.
		m_BGM[kind] = name;
	}

	public void StopBGM(string name, float fadeTime, SOUND_KIND kind)
	{
		string playing;
		if (m_BGM.TryGetValue(kind, out playing) && playing == name)
		{
			m_BGM.Remove(kind);
		}
	}

	public List<string> TakeStartedSE()
	{
		List<string> started = new List<string>(m_StartedSE);
		m_StartedSE.Clear();
		return started;
	}

	public string GetBGM(SOUND_KIND kind)
	{
		string playing;
		if (m_BGM.TryGetValue(kind, out playing))
		{
			return playing;
		}
		return null;
	}
}
