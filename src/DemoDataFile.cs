/*
 * Holds a float, a double and a bool that are set only through the constructor, as the payload for
 * the serializer demo. [Serializable] lets BinaryFormatter store its private fields, and ToString
 * prints all three.
 */
using System;
using CalveZo.Serialization;
using UnityEngine;

[Serializable]
public class DemoDataFile
{
	private float _number;
	private double _decimal;
	private bool _isTrue;

	public DemoDataFile()
	{
	}

	public DemoDataFile(float num, double dec, bool isTrue)
	{
		this._number = num;
		this._decimal = dec;
		this._isTrue = isTrue;
	}

	public float Number
	{
		get {
			return this._number;
		}
	}

	public double Decimal
	{
		get {
			return this._decimal;
		}
	}

	public bool IsTrue
	{
		get {
			return this._isTrue;
		}
	}

	override public String ToString()
	{
		return string.Format("[DataFile: Number={0}, Decimal={1}, IsTrue={2}]", Number, Decimal, IsTrue);
	}
}
