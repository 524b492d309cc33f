// A small working replacement for the iTween plug-in: only Hash and ShakePosition, which the
// scripts call. The shake runs as a component on its target, in game time.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	float amount, time, left;
	Vector3 home;

	public static Hashtable Hash(params object[] args) {
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ShakePosition(GameObject target, Hashtable args) {
		var shake = (iTween)target.AddComponent(typeof(iTween));
		shake.amount = (float)args["x"];
		shake.time = shake.left = (float)args["time"];
		shake.home = target.transform.localPosition;
	}

	void Update() {
		if (left <= 0) return;
		left -= Time.deltaTime;
		var p = home;
		if (left > 0) p.x += Random.Range(-amount, amount) * left / time;
		transform.localPosition = p;
	}
}
