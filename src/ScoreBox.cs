/*
 * Raises HitScoreBox once each time a collider tagged as rope component enters and then leaves
 * this trigger. An exit without a recorded entry raises nothing, and repeated entries before the
 * exit are ignored.
 */
using UnityEngine;
using System;

public class ScoreBox : MonoBehaviour
{

	bool _hasRopeComponent;
    
	public event EventHandler HitScoreBox;

    void Awake()
    {
		_hasRopeComponent = false;
    }

    protected virtual void RaiseHitScoreBox()
    {
        if (HitScoreBox != null)
        {
            HitScoreBox(this, EventArgs.Empty);
        }
    }
	
	void OnTriggerEnter(Collider other){
		if(!_hasRopeComponent&&other.gameObject.tag == Tags.RopeComponent){
			_hasRopeComponent = true; //prevent overwriting already in game jump by just scampering around
		}
	}

	void OnTriggerExit(Collider other){
		if(_hasRopeComponent&&other.gameObject.tag == Tags.RopeComponent){
           _hasRopeComponent = false;
			RaiseHitScoreBox();
		}
	}
}
