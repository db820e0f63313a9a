using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps between two sprites; IsOn holds the last state passed in, not the Image's sprite.
/// </summary>
[RequireComponent(typeof(Image))]
public class ToggleSprite : MonoBehaviour
{
    [SerializeField]
    Sprite _default;
    [SerializeField]
    Sprite _alternate;

    Image _image;

    public bool IsOn { get; private set; }

    void Awake()
    {
        _image = GetComponent<Image>();
    }

    public void Toggle(bool isOn)
    {
        if (isOn)
        {
            _image.sprite = _alternate;
        }
        else
        {
            _image.sprite = _default;
        }

        this.IsOn = isOn;
    }
}
