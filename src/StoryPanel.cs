/*
 * A pop-up that sets its story text and character texture, then shows itself.
 */
using UnityEngine;

public class StoryPanel : PopUp
{
    public UILabel stroyLabel;

    public UITexture characterTexture;

    public void ShowWithStory(string text,Texture character){

        stroyLabel.text = text;

        characterTexture.mainTexture = character;

        this.Show ();
    }
}
