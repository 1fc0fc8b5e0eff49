/*
 * One selectable decal entry that previews its texture and passes clicks to the shared DecalUI
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DecalElement : MonoBehaviour
{
    public RawImage preview;
    public Texture2D tex;
    public string decalName;

    public int id;
    public void SetTexture()
    {
        preview.texture = tex;
    }


    public void OnClick()
    {

        DecalUI.instance.OnClick(this);
    }
}
