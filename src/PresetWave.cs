/*
 * Serializable wave preset: position, dispatch mode, value and delay, plus lists of character
 * presets, totals and intervals.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PresetWave
{
	public int wavePosition = 0;
	public int dispatchMode = 0;
	public int dispatchValue = 0;
	public int dispatchDelay = 0;
	public List<PresetCharacter> characterPreset = new List<PresetCharacter>();
	public List<int> characterTotal = new List<int>();
	public List<int> characterInterval = new List<int>();
}
