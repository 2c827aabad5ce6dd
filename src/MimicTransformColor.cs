using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies colour from transformToMimic onto this object's Image or TextMeshProUGUI every frame, or
/// only the alpha of that button's disabled or normal colour.
/// </summary>
public class MimicTransformColor : MonoBehaviour
{
    [Serializable]
    public enum MimicType
    {
        ImageForImage,
        TextForImage,
        ImageForText,
        TextForText,
        /// <summary>
        /// Copies only alpha: disabledColor.a while the button is not interactable, normalColor.a
        /// otherwise, keeping this object's own RGB.
        /// </summary>
        ButtonDisabledAlpha,
    }

    public Transform transformToMimic;

    public MimicType mimicType;

    //Ensure the alpha is 1
    public bool forceFullAlpha;

    private Image image;

    private Image mimicImage;

    private TextMeshProUGUI tmp;

    private TextMeshProUGUI mimicTmp;

    private Button mimicButton;

    /// <summary>
    /// Components are looked up once, so components added or removed later are not seen;
    /// transformToMimic must be assigned before Start.
    /// </summary>
    void Start()
    {
        image = GetComponent<Image>();
        mimicImage = transformToMimic.GetComponent<Image>();

        tmp = GetComponent<TextMeshProUGUI>();
        mimicTmp = transformToMimic.GetComponent<TextMeshProUGUI>();
        mimicButton = transformToMimic.GetComponent<Button>();
    }

    /// <summary>
    /// A missing component logs an error every frame rather than once.
    /// </summary>
    void Update()
    {
        switch (mimicType)
        {
            case MimicType.ImageForImage:
                if (mimicImage != null && image != null)
                {
                    // Assigns only when the colours differ, so an unchanged colour does not
                    // rewrite the graphic each frame.
                    if (mimicImage.color != image.color)
                    {
                        image.color = mimicImage.color;
                        if (forceFullAlpha)
                        {
                            // Applied after the copy, so with forceFullAlpha a half-transparent
                            // source still gives alpha 1.
                            image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                        }
                    }
                }
                else
                {
                    Debug.LogError("MimicTransformColor: One of the components is null");
                }

                break;
            case MimicType.TextForImage:
                if (mimicTmp != null && image != null)
                {
                    if (mimicTmp.color != image.color)
                    {
                        image.color = mimicTmp.color;
                        if (forceFullAlpha)
                        {
                            image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
                        }
                    }
                }
                else
                {
                    Debug.LogError("MimicTransformColor: One of the components is null");
                }

                break;
            case MimicType.ImageForText:
                if (mimicImage != null && tmp != null)
                {
                    if (mimicImage.color != tmp.color)
                    {
                        tmp.color = mimicImage.color;
                        if (forceFullAlpha)
                        {
                            tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b, 1);
                        }
                    }
                }
                else
                {
                    Debug.LogError("MimicTransformColor: One of the components is null");
                }

                break;
            case MimicType.TextForText:
                if (mimicTmp != null && tmp != null)
                {
                    if (mimicTmp.color != tmp.color)
                    {
                        tmp.color = mimicTmp.color;
                        if (forceFullAlpha)
                        {
                            tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b, 1);
                        }
                    }
                }
                else
                {
                    Debug.LogError("MimicTransformColor: One of the components is null");
                }

                break;
            case MimicType.ButtonDisabledAlpha:
                if (mimicButton != null)
                {
                    // Either target is enough; when both exist, both follow the button's alpha.
                    if (tmp != null || image != null)
                    {
                        if (!mimicButton.interactable)
                        {
                            if (tmp != null)
                            {
                                if (mimicButton.colors.disabledColor.a != tmp.color.a)
                                {
                                    tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b,
                                        mimicButton.colors.disabledColor.a);
                                }
                            }

                            if (image != null)
                            {
                                if (mimicButton.colors.disabledColor.a != image.color.a)
                                {
                                    image.color = new Color(image.color.r, image.color.g, image.color.b,
                                        mimicButton.colors.disabledColor.a);
                                }
                            }
                        }
                        else
                        {
                            if (tmp != null)
                            {
                                if (mimicButton.colors.normalColor.a != tmp.color.a)
                                {
                                    tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b,
                                        mimicButton.colors.normalColor.a);
                                }
                            }

                            if (image != null)
                            {
                                if (mimicButton.colors.normalColor.a != image.color.a)
                                {
                                    image.color = new Color(image.color.r, image.color.g, image.color.b,
                                        mimicButton.colors.normalColor.a);
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("MimicTransformColor: One of the components is null");
                    }
                }
                else
                {
                    Debug.LogError("MimicTransformColor: One of the components is null");
                }

                break;
        }
    }
}
