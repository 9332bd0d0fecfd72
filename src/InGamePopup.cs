/*
 * Floating text from the pool. Show sets position, colour and text, then starts cr_Flash. Each
 * frame cr_Flash turns the text toward the camera, moves it up at speed and fades it over the last
 * fade_time seconds. It then returns the object under the "Popup" key.
 */
using UnityEngine;
using System.Collections;

public class InGamePopup : MonoBehaviour 
{
	public TextMesh text;
	public float TTL;
    public float speed;
    Color color;

    float special_ttl;

    public float fade_time = 1f;
    public void Show(Vector3 point, Color col, string val, float ttl = 0)
    {
        gameObject.SetActive(true);
        transform.position = point;
        text.color = col;
        text.text = val;

        color = col;
        // A ttl of 0 means the default TTL is used.
        special_ttl = ttl != 0f ? ttl : TTL;
        StartCoroutine("cr_Flash");
        text.GetComponent<Renderer>().sortingOrder = 10;
    }

	IEnumerator cr_Flash()
	{
		float time = 0;
        Color col = color;

		while (time < special_ttl)
		{
			yield return null;
            transform.LookAt(PlayerController.Instance.camera.transform);
            // Adds 180 degrees to the yaw from LookAt and drops pitch and roll.
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y + 180f, 0);
            time += Time.deltaTime;
            transform.Translate(0, speed * Time.deltaTime, 0);
            // With special_ttl 2 and fade_time 1, alpha stays 1 until second 1, then reaches 0.5
            // at 1.5.
            col.a = time < special_ttl - fade_time ? 1 : (special_ttl - time) / fade_time;
            text.color = col;
		}

		MonoPull.Instance.Return(gameObject, "Popup");
	}
}
