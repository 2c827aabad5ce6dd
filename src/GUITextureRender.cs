/*
 * Shows the public day value as three digits. Each digit object's material offset is pointed at
 * one cell of a 4x4 digit texture, and this is recomputed every frame.
 */
using UnityEngine;

public class GUITextureRender : MonoBehaviour
{
	public GameObject firstDigit;
	public GameObject secondDigit;
	public GameObject thirdDigit;
	public int day;

	// Since the digit textures are split up in quarters we need to offset by quarter amounts. 

	void Update()
    {
		SetDay(day);
    }

	private void SetDay(int _day)
	{
		day = _day;

		string dayString = day.ToString();

		// Pads to three characters, so 7 becomes "007" and 42 becomes "042". Longer strings use
		// only their first three characters.
		if (dayString.Length == 2)
			dayString = "0" + dayString;
		else if (dayString.Length == 1)
			dayString = "00" + dayString;

		char[] DayArray = dayString.ToCharArray();

		int firstInt = int.Parse(DayArray[0].ToString());
		int secondInt = int.Parse(DayArray[1].ToString());
		int thirdInt = int.Parse(DayArray[2].ToString());

		// Digit n sits in column n % 4 and row 3 - n / 4 counted from the bottom. So 6 gives
		// offset (0.5, 0.5) and 0 gives (0, 0.75).
		int decWidth = firstInt % 4;
		int decHeight = 3 - firstInt / 4;
		firstDigit.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.25f * decWidth, 0.25f * decHeight);
		decWidth = secondInt % 4;
		decHeight = 3 - secondInt / 4;
		secondDigit.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.25f * decWidth, 0.25f * decHeight);
		decWidth = thirdInt % 4;
		decHeight = 3 - thirdInt / 4;
		thirdDigit.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.25f * decWidth, 0.25f * decHeight);

	}
}
