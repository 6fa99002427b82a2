using UnityEngine;

// The Odnoklassniki web API script that OKComponent keeps in OKComponent.API (the web build's; the Android build talks to the Java side)
public class OKAPIScript : MonoBehaviour
{
}
