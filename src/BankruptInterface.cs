/*
 * Opens the shop menu through the shared menu manager when invoked.
 */
using UnityEngine;

public class BankruptInterface : MonoBehaviour
{
    public void GoToShop()
    {
        MenuManager.Instance.Show<ShopMenu>();
    }
}
