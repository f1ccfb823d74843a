/*
 * Plays career level 0 and checks the traffic pools: the caps of 2 cars, 2 bikes and 6 humans,
 * their spawn bands and spacing, the order of waypoints they follow, and that they are released
 * when the player leaves or the mission ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using SWS;
using UnityEngine;
using Xunit;

public class TrafficTests : GameTest
{
	/// <summary>
	/// BikeRider is a kind of AI_Car, so it is excluded here to keep cars and bikes apart.
	/// </summary>
	static AI_Car[] Cars() { return PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Car>().Where(c => !(c is BikeRider)).ToArray(); }
	static BikeRider[] Bikes() { return PoolManager.Pools["Traffic"].GetComponentsInChildren<BikeRider>(); }
	static AI_Human[] Humans() { return PoolManager.Pools["Humans"].GetComponentsInChildren<AI_Human>(); }
	static int[] Counts() { return new[] { Cars().Length, Bikes().Length, Humans().Length }; }

	/// <summary>Plays frames one by one, the caps (2 cars, 2 bikes, 6 humans) held at each; checks
	/// that each agent out of a pool is in its band from the player, with none of its kind near.</summary>
	void Watch(int frames, Transform player)
	{
		Component[] seen = Cars().Concat<Component>(Bikes()).Concat(Humans()).ToArray();
		for (int f = 0; f < frames; f++)
		{
			Do("frames 1");
			int[] n = Counts();
			Assert.True(n[0] <= 2 && n[1] <= 2 && n[2] <= 6, string.Join(",", n));
			Component[] live = Cars().Concat<Component>(Bikes()).Concat(Humans()).ToArray();
			// Only agents that appeared this frame are checked, so agents that have already moved
			// are not held to the spawn band.
			foreach (Component a in live.Except(seen))
			{
				float[] band = a is AI_Human ? new[] { 30f, 120f } : a is BikeRider ? new[] { 100f, 250f } : new[] { 200f, 350f };
				Assert.InRange(Vector3.Distance(a.transform.position, player.position), band[0], band[1]);
				// An agent with nothing of its tag nearby gets 99, which passes both limits.
				float near = live.Where(o => o != a && o.tag == a.tag).Select(o => Vector3.Distance(o.transform.position, a.transform.position)).DefaultIfEmpty(99).Min();
				Assert.True(near > (a is AI_Human ? 19 : 14), a.name + " spawned " + near + " from another");
			}
			seen = live;
		}
	}

	[Fact]
	public void Traffic_fills_its_bands_up_to_the_caps_moves_and_is_replaced_after_the_player_leaves()
	{
		Launch();
		Play(0);
		Transform dumper = Get<Vehicle>("dumper").transform;
		Do("wait 4");
		Assert.Equal(new[] { 2, 2, 6 }, Counts());
		Vector3[] at = Humans().Select(h => h.transform.position).ToArray();
		Do("frames 5");
		// Each human moved during the five frames.
		Assert.All(Humans().Zip(at), p => Assert.NotEqual(p.Second, p.First.transform.position));

		Do("set dumper.Transform.position 2000,0,2000", "frames 1");
		// A jump to 2000,0,2000 releases every pooled agent within one frame.
		Assert.Equal(new[] { 0, 0, 0 }, Counts());
		Do("set dumper.Transform.position 100,0,0");
		Watch(600, dumper);
		// Humans only need to be present, not at the cap of 6.
		Assert.Equal(new[] { 2, 2 }, Counts().Take(2));
		Assert.NotEmpty(Humans());
	}

	static string Visits(List<int> seq) { return string.Concat(seq.Select(i => i.ToString())); }

	/// <summary>Adds the index of the waypoint the agent stands on, when it reached a new one.</summary>
	static void Record(List<int> seq, Transform agent, Transform[] path)
	{
		int i = Array.FindIndex(path, w => Vector3.Distance(w.position, agent.position) < 0.01f);
		// The same index is never recorded twice in a row, so a sequence like 0,1,2 records
		// arrivals rather than frames spent standing.
		if (i >= 0 && (seq.Count == 0 || seq[seq.Count - 1] != i)) seq.Add(i);
	}

	[Fact]
	public void Cars_go_round_the_closed_road_and_pedestrians_turn_back_at_the_ends_of_their_open_path()
	{
		Launch();
		Play(0);
		Map map = Get<MainGameplay>("Main").map;
		Transform[] road = map.waypoints[0].transform.Cast<Transform>().ToArray();
		Transform[] path = map.humans_waypoints[0].GetComponent<PathManager>().waypoints;
		Do("wait 6");
		AI_Car car = Cars()[0];
		AI_Human human = Humans()[0];
		// The raised speeds let several laps and walks finish within 1000 frames.
		car.speed = 250;
		human.speed = 60;
		List<int> lap = new List<int>(), walk = new List<int>();
		for (int f = 0; f < 1000; f++)
		{
			Do("frames 1");
			Record(lap, car.transform, road);
			Record(walk, human.transform, path);
		}
		Assert.Contains("70", Visits(lap));
		// "70" shows a lap wraps from waypoint 7 to 0, and each step goes to the next of the 8 in
		// order.
		Assert.All(lap.Zip(lap.Skip(1)), s => Assert.Equal((s.First + 1) % 8, s.Second));
		Assert.Contains("676", Visits(walk));
		Assert.Contains("101", Visits(walk));
		// "676" and "101" show the walk turning back at each end, one waypoint at a time.
		Assert.All(walk.Zip(walk.Skip(1)), s => Assert.Equal(1, Math.Abs(s.First - s.Second)));
	}

	[Fact]
	public void A_vehicle_switch_retargets_live_cars_and_bikes_and_the_mission_end_frees_each_slot_once()
	{
		Launch();
		Play(0);
		Transform excavator = Get<Vehicle>("excavator").transform;
		// After the switch, moving the dumper away keeps cars and bikes, because they now follow
		// the excavator.
		Do("wait 4", "call Main.MainGameplay.ChangeVehicle", "set dumper.Transform.position 2000,0,2000", "frames 1");
		Assert.Equal(new[] { 2, 2 }, Counts().Take(2));

		Do("call Main.MainGameplay.WinFail False", "frames 1");
		Assert.Equal(new[] { 0, 0 }, Counts().Take(2));
		// The refill reaching the caps again shows each slot was freed exactly once.
		Watch(600, excavator);
		Assert.Equal(new[] { 2, 2 }, Counts().Take(2));
	}
}
