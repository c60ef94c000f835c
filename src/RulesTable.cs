/*
 * Singleton holding the rules table rows; updateTableLines refreshes the text of every row.
 */
using UnityEngine;

public class RulesTable : MonoBehaviour {

    public static RulesTable instance;

    public TableLine[] lines;

    private void Awake() {
        instance = this;
	}

    public void updateTableLines() {
        foreach (var line in lines) {
            line.updateValues();
        }
    }
}
