/*
 * Editor-creatable world asset. Fields marked JsonIgnore are left out of Newtonsoft serialization,
 * so JSON output keeps only id, levels and zombieDieSFXs; ids are meant to be unique.
 */
using AdvancedInspector;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "World", menuName = "Zombie Fest/World", order = 2)]
public class World_SO : ScriptableObject
{
	[Descriptor("id", "All id's MUST be unique")]
	public int id;

	[JsonIgnore]
	public string name;
	[JsonIgnore]
	public AudioClip ambianceSFX;

	[JsonIgnore]
	public string sceneName;
	[HideInInspector]
	[JsonIgnore]
	public int worldNo;

	public List<Level_SO> levels;
	public List<AudioClip> zombieDieSFXs = new List<AudioClip>();
	[JsonIgnore]
	public Sprite banner;
}
