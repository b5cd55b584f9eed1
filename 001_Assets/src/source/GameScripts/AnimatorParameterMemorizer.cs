/*
 * Snapshots bool, int and float parameters of one Animator by name so they can be read back later.
 * Each Save* copies the live value into a dictionary for that type, overwriting an earlier save of
 * the same name. Each Load* returns the saved value if there is one and otherwise falls back to
 * the Animator's current value. The dictionaries are built on first access. Clear empties all
 * three, so every Load* reads live values again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jallalio
{
	public class AnimatorParameterMemorizer
	{
		Animator animator;
		Dictionary<string,bool> dicBool = null;
		Dictionary<string,int> dicInt = null;
		Dictionary<string,float> dicFloat = null;

		public AnimatorParameterMemorizer( Animator animator )
		{
			this.animator = animator;
		}

		/// <summary>
		/// Built on first use, so a type that is never saved allocates nothing; all access goes
		/// through these getters because the backing fields start null.
		/// </summary>
		Dictionary<string, bool> DicBool{
			get{
				if (dicBool == null) {
					dicBool = new Dictionary<string, bool> ();
				}
				return dicBool;
			}
		}

		Dictionary<string, int> DicInt{
			get{
				if (dicInt == null) {
					dicInt = new Dictionary<string, int> ();
				}
				return dicInt;
			}
		}

		Dictionary<string, float> DicFloat{
			get{
				if (dicFloat == null) {
					dicFloat = new Dictionary<string, float> ();
				}
				return dicFloat;
			}
		}

		public void SaveBool( string paramName )
		{
			if ( DicBool.ContainsKey( paramName ) ) {
				DicBool[paramName] = animator.GetBool( paramName );
			} else {
				DicBool.Add (paramName, animator.GetBool (paramName));
			}
		}

		public void SaveInt( string paramName )
		{
			if ( DicInt.ContainsKey( paramName ) ) {
				DicInt[paramName] = animator.GetInteger( paramName );
			} else {
				DicInt.Add (paramName, animator.GetInteger (paramName));
			}
		}

		public void SaveFloat( string paramName )
		{
			if ( DicFloat.ContainsKey( paramName ) ) {
				DicFloat[paramName] = animator.GetFloat( paramName );
			} else {
				DicFloat.Add (paramName, animator.GetFloat (paramName));
			}
		}

		public bool LoadBool( string paramName )
		{
			if ( DicBool.ContainsKey( paramName ) ) {
				return DicBool[paramName];
			} else {
				return animator.GetBool (paramName);
			}
		}

		public int LoadInt( string paramName )
		{
			if ( DicInt.ContainsKey( paramName ) ) {
				return DicInt[paramName];
			} else {
				return animator.GetInteger (paramName);
			}
		}

		public float LoadFloat( string paramName )
		{
			if ( DicFloat.ContainsKey( paramName ) ) {
				return DicFloat[paramName];
			} else {
				return animator.GetFloat (paramName);
			}
		}

		public void Clear()
		{
			DicBool.Clear ();
			DicInt.Clear ();
			DicFloat.Clear ();
		}

	}
}
