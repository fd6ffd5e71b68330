/*
 * Serializable skill preset: its level, buff type, and lists of attack, buff value, cooldown,
 * duration and crystal price.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PresetSkill
{
	public int id;
	public int level = 0;
	public int buff_type = 0;
	public List<int> attack = new List<int>();
	public List<int> buff_value = new List<int>();
	public List<int> cooldown = new List<int>();
	public List<int> duration = new List<int>();
	public List<int> crystal = new List<int>();
}
