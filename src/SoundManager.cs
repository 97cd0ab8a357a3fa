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

	// There is no audio device, so an effect counts as playing for this long.
	private const float SE_LENGTH = 1.0f;

	// Effects playing now, each name once, with the time they end.
	private Dictionary<string, float> m_PlayingSE = new Dictionary<string, float>();
	// Effects started since the last TakeStartedSE, in order.
	private List<string> m_StartedSE = new List<string>();
	// The BGM playing on each channel.
	private Dictionary<SOUND_KIND, string> m_BGM = new Dictionary<SOUND_KIND, string>();

	private void Awake()
	{
		App.Sound = this;
	}

	private void Update()
	{
		foreach (string name in new List<string>(m_PlayingSE.Keys))
		{
			if (m_PlayingSE[name] <= Time.time)
			{
				m_PlayingSE.Remove(name);
			}
		}
	}

	// An effect still playing is not started again; StopSE first restarts it.
	public void PlaySE(string name)
	{
		if (m_PlayingSE.ContainsKey(name))
		{
			return;
		}
		m_PlayingSE[name] = Time.time + SE_LENGTH;
		m_StartedSE.Add(name);
	}

	public void StopSE(string name)
	{
		m_PlayingSE.Remove(name);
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
