/*
 * Avatar picker popup: Show slides it in, sets Data.idPopup to 4 and marks the current avatar;
 * SelectItem updates the check sprites, Data.idSelectAvatar and a preview through BlockLayer; Hide
 * saves the choice and, after sliding out, unpauses BlockLayer and applies the avatar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectAvatar : MonoBehaviour {
    public RectTransform Frame;
    public Sprite[] checkSprites;
    public Image[] checkImages;

    // Use this for initialization
    void Start () {
		
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Data.idPopup == 4)
            {
                Hide();
            }
        }
    }

    public void Show()
    {
        Frame.gameObject.SetActive(true);
        Frame.DOAnchorPosY(0, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
        {
        });
        gameObject.SetActive(true);
        Data.idPopup = 4;
        SelectItem(Data.idSelectAvatar);
    }

    public void Hide()
    {
        Frame.DOAnchorPosY(1162, 0.7f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Data.idPopup = 0;
            BlockLayer.instance.isPause = false;
            BlockLayer.instance.UpdateAvatar(true);
        });
        // Saved at once, before the slide-out finishes.
        PlayerPrefs.SetInt(Data.key_idSelectAvatar, Data.idSelectAvatar);
        PlayerPrefs.Save();
    }

	public void SelectItem(int idItem)
    {
        for (int i = 0; i < checkImages.Length; i++)
        {
            checkImages[i].sprite = checkSprites[0];
        }
        // idItem must index checkImages; sprite 1 marks the selected item and sprite 0 all others.
        checkImages[idItem].sprite = checkSprites[1];
        Data.idSelectAvatar = idItem;
        BlockLayer.instance.UpdateAvatar(false);
    }
}
