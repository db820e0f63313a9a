/*
 * Fills one leaderboard row with rank, name and score and highlights the player's row. When the
 * score has a URL, it fades in a photo loaded through ImageCache.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UILeaderboardItem : MonoBehaviour
{
	[SerializeField] Image m_rankPhoto;
	[SerializeField] Text m_rankName;
	[SerializeField] Text m_rankNumber;
	[SerializeField] Text m_rankScore;
    [SerializeField] Image m_imageBackground;

	FacebookPlayerData m_playerData;
	

	

	public void Setup(string number, IScore score, bool isPlayer = false){
		m_rankName.text = score.Name;
		m_rankNumber.text = number;
		m_rankScore.text = score.Score.ToString();
        m_imageBackground.enabled = isPlayer;

		if(score.PhotoUrl != null){
			
			// The photo slot is hidden at once so nothing shows there until the download finishes;
			// it then fades in over 0.4 seconds.
			m_rankPhoto.CrossFadeAlpha(0f, 0f, true);
			m_rankPhoto.gameObject.SetActive(false);

			 MonoSingleton<ImageCache>.Instance.FindOrLoadAsync(score.PhotoUrl, (photo) => {
				// A newer board may have destroyed this row before the photo arrived.
				if (m_rankPhoto == null)
				{
					return;
				}

				m_rankPhoto.sprite = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(photo.width * 0.5f, photo.height * 0.5f));
				m_rankPhoto.gameObject.SetActive(true);
				m_rankPhoto.CrossFadeAlpha(1f, 0.4f, true);
			 });
		}
		

	}
}
