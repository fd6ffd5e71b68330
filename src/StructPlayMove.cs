/*
 * A serializable record of five integer fields, with no behaviour.
 */
using System;

[Serializable]
public class StructPlayMove
{
	public int time;
	public int command;
	public int chara;
	public int from;
	public int to;
}
