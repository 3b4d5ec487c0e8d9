/*
 * Awake registers this component as the static instance, and subclasses may override it.
 * SetObjectsToSpawn swaps the shown pair: it destroys the previously shown models, clones the two
 * given models under this transform at their local positions, and sets the label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an unlocked character pair and its name.
/// </summary>
public class RewardMeshSpawner : MonoBehaviour
{
    public static RewardMeshSpawner instance;

    public Button equipNowButton;
    public Text nameText;

    GameObject model1;
    GameObject model2;

    protected virtual void Awake()
    {
        instance = this;
    }

    public void SetObjectsToSpawn(GameObject player1Model, GameObject player2Model, string name)
    {
        if (model1)
        {
            Destroy(model1);
            Destroy(model2);
        }
        model1 = Instantiate(player1Model, transform);
        model2 = Instantiate(player2Model, transform);
        nameText.text = name;
    }
}
