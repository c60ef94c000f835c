/*
 * Contract for SimpleJSON round trips: export a new node, compose into one, parse back.
 */
using UnityEngine;
using SimpleJSON;

public interface IBaseExport
{
	JSONClass ExportToJSON();
	void ComposeJSON (ref JSONClass node);
	void ParseJSON (JSONNode node);
}
