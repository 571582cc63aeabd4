/*
 * Base class that gives each world object an integer ID. New IDs come from the recycled-ID queue
 * first and otherwise from the static counter IDinc. SetID and Dispose put the old ID back into
 * the queue, and IDincIntegrity keeps IDinc above every ID assigned. The shared-info and component
 * accessors throw unless a subclass overrides them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JalteVex.Garvavik;

[System.Serializable]
public class WorldObject
{
    public static int IDinc = 0;
    public static Queue<int> IDRecycle = new Queue<int>();

	[Savable]
	[SerializeField]
	int _ID = -1;
	[Savable]
	protected bool _isDisposed;

	public bool isDisposed { get {return _isDisposed; } }
	public int ID{ get {return _ID; } }
	
	public void SetID(int value){

		if(_ID != -1){
			IDRecycle.Enqueue( _ID );
		}
		_ID = value;

		IDincIntegrity();
	}

    public WorldObject()
    {
        IDincIntegrity();
    }

    public virtual void Init ()
    {
		if(_ID == -1){
			// Example: with an empty queue and IDinc 7 the ID becomes 7, then IDincIntegrity
			// raises IDinc to 8.
			_ID = IDRecycle.Count <= 0 ? IDinc : IDRecycle.Dequeue();
		}

		IDincIntegrity();
	}

    void IDincIntegrity()
    {
        IDinc = Mathf.Max(IDinc, _ID+1);
    }


	public virtual WOSharedInfo GetSharedInfo(){
		throw new System.NotImplementedException("WorldObject ERROR: Implement \"GetMyInfo\" please!");
	}
	
	public virtual IWorldObjectComponent GetMyComponent(){
		throw new System.NotImplementedException("WorldObject ERROR: Implement \"GetMyInfo\" please!");
	}
	public virtual void SetComponent( IWorldObjectComponent value ){
		throw new System.NotImplementedException("WorldObject ERROR: Implement \"GetMyInfo\" please!");
	}

	public virtual void Dispose(){
		if(_ID != -1){
			IDRecycle.Enqueue( _ID );
		}
		_ID = -1;
		_isDisposed = true;
	}
}
