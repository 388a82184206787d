// Stand-in for the car controller asset, which no registry serves: only the member that
// CarsBodyColor_Game reads.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public GameManager GameManager;
}
