/*
 * Each frame, moves a target transform on the ground plane with W/A/S/D. J/U grow or shrink it in
 * coarse steps, and Space/LeftShift do the same in fine steps.
 */
using UnityEngine;

public class SmallMovement : MonoBehaviour
{
	public Transform trans;

	/// <summary>
	/// This is a step in world units per frame. It is not scaled by Time.deltaTime, so the distance
	/// moved per second depends on the frame rate.
	/// </summary>
	float speed = 0.0001f;
	private void Update()
	{
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
		{
			// Speed grows by 0.00001 on every frame a movement key is held, so a held key
			// accelerates.
			speed += 0.00001f;
		}

		if (Input.GetKey(KeyCode.W))
		{
			// W adds to z, A subtracts from x, S subtracts from z and D adds to x. Two keys held
			// together move diagonally.
			trans.position = new Vector3(trans.position.x, trans.position.y, trans.position.z + speed); //ileri
		}
		if (Input.GetKey(KeyCode.A))
		{
			trans.position = new Vector3(trans.position.x - speed, trans.position.y, trans.position.z); //sol
		}
		if (Input.GetKey(KeyCode.S))
		{
			trans.position = new Vector3(trans.position.x, trans.position.y, trans.position.z - speed); //geri
		}
		if (Input.GetKey(KeyCode.D))
		{
			trans.position = new Vector3(trans.position.x + speed, trans.position.y, trans.position.z); //sağ
		}

		if (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.D))
		{
			// Releasing any movement key sets speed to 0.001, ten times the field's starting
			// value.
			speed = 0.001f;
		}

		if(Input.GetKey(KeyCode.J))
		{
			// Scale changes by 0.01 per axis per frame. Nothing clamps it, so holding U long
			// enough drives the scale through zero to negative values.
			trans.localScale += Vector3.one * 0.01f;//büyüt
		}
		if (Input.GetKey(KeyCode.U))
		{
			trans.localScale += Vector3.one * -0.01f;//küçült
		}
		if (Input.GetKey(KeyCode.Space))
		{
			trans.localScale += Vector3.one * 0.0001f;//büyüt
		}
		if (Input.GetKey(KeyCode.LeftShift))
		{
			trans.localScale += Vector3.one * -0.0001f;//küçült
		}
	}
}
