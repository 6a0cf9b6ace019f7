/*
 * Skins a card mesh with new materials built from one shader. Init gives a face-up card a front, a
 * value and a suit layer, tinted by suit colour, while FlipCard swaps in a two-material front and
 * back set. The array order must match the mesh renderer's material slots.
 */
using TMPro;
using UnityEngine;


public class BlackjackCardImage : MonoBehaviour
{
    public bool debug;
    public Shader shader;

    public Texture cardFront;
    public Texture cardBack;

    public Texture[] suitSprites;
    public Texture[] valueSprites;


    //0 front texture, 1 number, 2 suit

    private Material[] materials;

    public Color red;
    public Color black;
    // Use this for initialization
    void Start()
    {
    }

    public void Init(int suit, int value)
    {
        Color color = red;
        // Clubs and spades take the black colour and every other suit takes red.
        if (suit == (int)BlackjackSuit.CLUBS || suit == (int)BlackjackSuit.SPADES)
        {
            color = black;
        }

        // value and suit index straight into valueSprites and suitSprites, so both must lie within
        // those arrays.
        Material valueMaterial = new Material(shader);
        valueMaterial.color = color;
        valueMaterial.mainTexture = valueSprites[value];

        Material suitMaterial = new Material(shader);
        suitMaterial.mainTexture = suitSprites[suit];


        Material frontMat = new Material(shader);
        frontMat.mainTexture = cardFront;

        suitMaterial.color = color;



        materials = new Material[3];
        materials[0] = frontMat;
        materials[1] = valueMaterial;
        materials[2] = suitMaterial;

        GetComponent<MeshRenderer>().materials = materials;
    }

    /// <summary>
    /// Each call makes new materials and replaces the whole renderer array, which drops the value
    /// and suit layers.
    /// </summary>
    public void FlipCard()
    {
        Material materialA = new Material(shader);

        materialA.mainTexture = cardFront;
        Material materialB = new Material(shader);

        materialB.mainTexture = cardBack;

        materials = new Material[2];
        materials[0] = materialA;
        materials[1] = materialB;

        GetComponent<MeshRenderer>().materials = materials;

    }

    // Update is called once per frame
    void Update()
    {

    }


}
