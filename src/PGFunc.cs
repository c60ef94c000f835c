/*
 * Serializable class holding a public list of signal strings, with two methods that take strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PGFunc {
	public List<string> signals = new List<string>();
	public void Add(string str) {
	}

	public void AddRange(IEnumerable<string> str) {
	}
}
