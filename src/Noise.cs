using UnityEngine;

/// <summary>
/// Noise generator with a Perlin noise function.
/// </summary>
class Noise
{
	private Vector2 seed;
	private float speed;
	/// <summary>
	/// Initializes a new instance of the <see cref="Noise"/> class.
	/// </summary>
	/// <param name="speed">unit per second</param>
	public Noise(float speed)
	{
		seed = new Vector2(Random.value, Random.value);
		this.speed = speed;
	}

	/// <summary>
	/// Update this instance which produce a new noise value on a Perlin noise function LUT.
	/// </summary>
	public float Update()
	{
		seed += Vector2.one * speed * Time.deltaTime;
		// Perlin output 0 to 1 is mapped to about -1 to 1.
		return Mathf.PerlinNoise(seed.x, seed.y) * 2 - 1;
	}
}
