using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Poisson-disc sampling: points in [0, width] x [0, height], no two closer than radius, yielded one
/// at a time in random order until no more fit. A grid of cells radius/sqrt(2) wide holds at most
/// one point each, so a candidate is checked against the 5x5 cells around it only.
/// </summary>
public class PoissonDiscSampler
{
	private const int k = 30; // candidates tried around a point before it is retired

	private readonly float width;
	private readonly float height;
	private readonly float radius;
	private readonly float cellSize;
	private readonly Vector2?[,] grid;
	private readonly List<Vector2> active = new List<Vector2>();

	public PoissonDiscSampler(float width, float height, float radius)
	{
		this.width = width;
		this.height = height;
		this.radius = radius;
		cellSize = radius / Mathf.Sqrt(2);
		grid = new Vector2?[Mathf.CeilToInt(width / cellSize) + 1, Mathf.CeilToInt(height / cellSize) + 1];
	}

	public IEnumerable<Vector2> Samples()
	{
		yield return AddSample(new Vector2(Random.Range(0f, width), Random.Range(0f, height)));

		while (active.Count > 0)
		{
			int i = Random.Range(0, active.Count);
			Vector2 origin = active[i];
			bool found = false;

			for (int j = 0; j < k; j++)
			{
				float angle = Random.Range(0f, 2f * Mathf.PI);
				float distance = Random.Range(radius, 2f * radius);
				Vector2 candidate = origin + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * distance;

				if (candidate.x >= 0 && candidate.x <= width && candidate.y >= 0 && candidate.y <= height && IsFarEnough(candidate))
				{
					found = true;
					yield return AddSample(candidate);
					break;
				}
			}

			if (!found)
				active.RemoveAt(i);
		}
	}

	private bool IsFarEnough(Vector2 sample)
	{
		int cx = (int)(sample.x / cellSize);
		int cy = (int)(sample.y / cellSize);

		for (int x = Mathf.Max(cx - 2, 0); x <= Mathf.Min(cx + 2, grid.GetLength(0) - 1); x++)
		{
			for (int y = Mathf.Max(cy - 2, 0); y <= Mathf.Min(cy + 2, grid.GetLength(1) - 1); y++)
			{
				Vector2? other = grid[x, y];
				if (other.HasValue && (other.Value - sample).sqrMagnitude < radius * radius)
					return false;
			}
		}
		return true;
	}

	private Vector2 AddSample(Vector2 sample)
	{
		active.Add(sample);
		grid[(int)(sample.x / cellSize), (int)(sample.y / cellSize)] = sample;
		return sample;
	}
}
