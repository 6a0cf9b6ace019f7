/*
 * Uses FicheManager to spawn a fiche stack under this transform at start. It rebuilds that stack
 * from the integer typed into the input field whenever GenerateStack is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestFicheStackSpawn : MonoBehaviour {

    [SerializeField] private InputField m_InputField;

    private FicheStack m_Stack;

	// Use this for initialization
	void Start () {

        GameObject ficheStack = FicheManager.Instance.SpawnFicheStack(1000, transform, 10, 5, false); ;
        m_Stack = ficheStack.GetComponent<FicheStack>();
	}

    public void GenerateStack()
    {
        int val;
        // Empty or non-integer input only logs a warning, and the stack keeps its previous
        // contents. The extra arguments match those of the spawn call.
        if (int.TryParse(m_InputField.text, out val) == true)
        {
            m_Stack.SetStackValue(FichesCalculator.GetFichesStackData(val, 10, 5, false));
        }
        else
        {
            Debug.LogWarning("Could not generate Fiche Stack. Invalid input.");
        }
    }
}
