/*
 * Holds the player's and the enemies' Buddy rosters for a quest and exposes combined views of them
 * and of their actors. ActorManager publishes itself as a static instance in Awake. Each Actors
 * roster keys buddies by their Index and offers alive, dead and standby filters, plus a helper
 * that plays one animation on every alive buddy and reports when all have finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System; using UniRx;
using Jallalio.Model;
using System.Linq;

namespace Jallalio.Quest
{
	public class ActorManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; the most recently awakened ActorManager wins, and the value is null before
		/// any Awake.
		/// </summary>
		private static ActorManager instance = null;
		public static ActorManager Instance { get { return instance; } }
		
		void Awake()
		{
			instance = this;
		}
		
		private Actors myActors = new Actors();
		public Actors MyActors { get { return myActors; } }

		private Actors enemyActors = new Actors();
		public Actors EnemyActors { get { return enemyActors; } }

		/// <summary>
		/// Builds a new list on each access, player buddies before enemies.
		/// </summary>
		public List<Buddy> AllBuddy 
		{ 
			get 
			{ 
				var allBuddy = new List<Buddy>();
				allBuddy.AddRange(myActors);
				allBuddy.AddRange(enemyActors);
				return allBuddy;
			} 
		}

		public IEnumerable<Actor> AllMainActor
		{
			get
			{
				return AllBuddy.Select(buddy => buddy.MainActor);
			}
		}

		public IEnumerable<Actor> AllSubActor
		{
			get
			{
				return AllBuddy.Where(buddy => buddy.ExistSubActor).Select(buddy => buddy.SubActor);
			}
		}

		/// <summary>
		/// Main actors of all buddies come first, then the sub actors of those that have one.
		/// </summary>
		public IEnumerable<Actor> AllActor
		{
			get
			{
				return AllMainActor.ConcatSafe(AllSubActor);
			}
		}
	}

	public class Actors : IEnumerable<Buddy>
	{
		/// <summary>
		/// Currently selected buddy, observable by subscribers.
		/// </summary>
		public ReactiveProperty<Buddy> Selected = new ReactiveProperty<Buddy>();

		private Dictionary<int, Buddy> buddys = new Dictionary<int, Buddy>();

		public IReadOnlyDictionary<int, Buddy> Buddys { get { return buddys; } }

		public void Clear()
		{
			buddys.Clear();
		}

		public int Count
		{
			get
			{
				return buddys.Count;
			}
		}

		/// <summary>
		/// Buddies are unique by Index; one whose Index is already present is rejected with an
		/// error log and not added.
		/// </summary>
		public void Join(Buddy buddy)
		{
			if (buddys.ContainsKey(buddy.Index))
			{
				Debug.LogError("既に追加されています");
				return;
			}
		
			buddys.Add(buddy.Index, buddy);
		}

		public List<Buddy> Alives
		{
			get
			{
				var alives = new List<Buddy>();
				foreach (var buddy in buddys.Values)
				{
					if (buddy.IsAlive)
					{
						alives.Add(buddy);
					}
				}
				return alives;
			}
		}

		public List<Buddy> Deads
		{
			get
			{
				var deads = new List<Buddy>();
				foreach (var buddy in buddys.Values)
				{
					if (buddy.IsDead)
					{
						deads.Add(buddy);
					}
				}
				return deads;
			}
		}

		/// <summary>
		/// Alive buddies first, then dead ones, each in dictionary order; a buddy that reports
		/// neither state is left out.
		/// </summary>
		public List<Buddy> AlivesAfterDeads
		{
			get
			{
				var buddy = new List<Buddy>();
				//先頭に生存者
				buddy.AddRange(Alives);
				//後ろに死亡者
				buddy.AddRange(Deads);
				return buddy;
			}
		}

		public IEnumerable<Buddy> Standbys
		{
			get
			{
				return buddys.Values.Where(b => b.IsStandby);
			}
		}

		public IEnumerable<Actor> MainActors
		{
			get
			{
				return buddys.Values.Select(b => b.MainActor);
			}
		}

		public IEnumerable<Actor> SubActors
		{
			get
			{
				return buddys.Values.Where(b => b.ExistSubActor).Select(b => b.SubActor);
			}
		}

		/// <summary>
		/// Alives is read on subscription, not when this method is called. Zip waits until every
		/// alive buddy's observable has emitted, then emits once and completes.
		/// </summary>
		public IObservable<Unit> SetSpineAnimatorStateObservable(SpineAnimatorState state)
		{
			return Observable.Create<Unit>(observer =>
			{
				var observables = new List<IObservable<Unit>>();
				foreach (var buddy in Alives)
				{
					var observable = buddy.SetSpineAnimatorStateObservable(state);
					observables.Add(observable);
				}
				return Observable.Zip(observables)
					.Subscribe(_ =>
					{
						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					});
			});
		}

		/// <summary>
		/// Iterates buddy values in dictionary order.
		/// </summary>
		public IEnumerator<Buddy> GetEnumerator()
		{
			return buddys.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
