/*
 * Inspector-set suit and value sprites, plus red and black colors, for drawing cards.
 */
using UnityEngine; 

public class CardDatabase : MonoBehaviour 
{
	[Header ("Sprites")]
	public Sprite[] suitSprites;
	public Sprite[] valueSprites;

	[Space]
	[Header ("Card Colors")]
	public Color red;
	public Color black;
}
