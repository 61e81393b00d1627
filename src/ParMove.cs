/*
 * Pulls a particle system's live particles toward a world-space target point. After more than 15
 * playing frames, every other frame lets one more particle, taken by index, start moving. Each
 * moving particle's lerp factor grows by deltaTime up to 1. Its position is then lerped toward the
 * target, and the system is cleared once the last particle's y is within 0.5 below the target, or
 * above it. Play resets the counters and factors.
 */
using UnityEngine;

namespace LorleVan
{
[RequireComponent(typeof(ParticleSystem))]
public class ParMove : MonoBehaviour {
	private ParticleSystem par;
	ParticleSystem.Particle[] arrPar;
	int arrCount;
	public Vector3 target;
	public float[] speed;
	private int cnt;
	private int movingCnt;
	private int flag;

	void Awake() {
		par = GetComponent<ParticleSystem> ();
		arrPar = new ParticleSystem.Particle[par.main.maxParticles];
		speed = new float[arrPar.Length];
	}

	void Update () {
		if (par && par.isPlaying) {
			cnt++;
			if(cnt > 15) {
				flag++;
				// flag is odd on alternate frames, so movingCnt grows by one every two frames.
				if (flag % 2 > 0) {
					movingCnt ++;
				}

                arrCount = par.GetParticles (arrPar);
                if (movingCnt > arrCount) {
                    movingCnt = arrCount;
				}

				for (int i = 0; i < movingCnt; i ++) {
					speed [i] += Time.deltaTime;
					// With the factor at 1, Lerp puts the particle exactly on the target.
					if (speed [i] > 1f) {
						speed [i] = 1f;
					}
					arrPar[i].position = Vector3.Lerp(arrPar[i].position, target, speed[i]);
				}
				par.SetParticles (arrPar, arrCount);

				if (arrCount > 0) {
	                float dia = target.y - arrPar[arrCount - 1].position.y;
					if (dia < 0.5f) {
						par.Clear(true);
					}
				}
			}
		}
	}

	public void Play() {
		cnt = 0;
		movingCnt = 0;
		flag = 0;
		for(int i = 0; i < speed.Length; i ++) {
			speed [i] = 0;
		}
		if (par.isStopped) {
			par.Play (true);
		}
	}

	public void SetTarget(RectTransform transform) {
		target = transform.position;
		var main = par.main;
		main.simulationSpace = ParticleSystemSimulationSpace.World;
	}

	public void Play(RectTransform transform) {
		SetTarget (transform);
		Play ();
	}
}
}
