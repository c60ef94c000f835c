/*
 * Inserts line breaks into a TextMesh's text: widths over 30 wrap at spaces, and smaller widths
 * cut at fixed character counts.
 */
using UnityEngine;

public class WrappingLine : MonoBehaviour {

    public TextMesh textMesh;
    public int lineWidth;

    void Awake()
    {
    }

    public void wrappingLines() {
        textMesh.text = ResolveTextSize(textMesh.text, lineWidth);
    }

    string ResolveTextSize(string input, int lineLength)
    {
        if (lineLength > 30)
        {
            var parsedText = partitionWords(input, lineLength);

            return parsedText;
        }
        else
        {
            var parsedText = partitionCharacter(input, lineLength);

            return parsedText;
        }
    }

    string partitionCharacter(string input, int lineLength)
    {
        var tempString = string.Empty;
        var output = string.Empty;


        for (int i = 0; i < input.Length; i++)
        {
            tempString += input[i];

            // A line is emitted once the buffer exceeds lineLength, so full lines hold lineLength
            // + 1 characters; width 3 turns abcdefg into abcd and efg.
            if (tempString.Length > lineLength)
            {
                output = output + tempString + "\n";
                tempString = string.Empty;
            }
        }

        output += tempString;
        return output;
    }

    string partitionWords(string input, int lineLength)
    {
        string[] words = input.Split(" "[0]);
        var output = string.Empty;

        var tempString = string.Empty;


        foreach (var word in words)
        {
            // Every piece starts with a space, and the final Substring drops the leading one. A
            // word longer than the width goes on its own line unbroken.
            string newTempString = tempString + " " + word ;
            if (newTempString.Length > lineLength)
            {
                output = output + tempString + "\n";
                tempString = word;
            }
            else
            {//  add the whole word
                tempString = newTempString;
            }
        }

        output += tempString;
        // Traced with width 4, "ab cd" builds " ab\ncd" and returns "ab\ncd". If the first word
        // alone exceeds the width, the character dropped is a leading newline.
        return output.Substring(1,output.Length-1);
    }
}
