/*
 * Makes a UI element scroll endlessly by keeping three copies side by side (left, center and
 * right) under a generated parent and recycling whichever one leaves. Start builds the trio once
 * per Id in a static dictionary shared by all instances. Update on the copy in the center role
 * moves all three. Once the center crosses the parent's origin, the leading copy jumps to the
 * trailing end and the roles rotate.
 */
using System;
using System.Collections.Generic;
using QualeMex.Assets.Scripts.Setup;
using UnityEngine;
using UnityEngine.UI;


public class SeamlessObject : MonoBehaviour
{
	/// <summary>
	/// Keyed by Id and shared by every SeamlessObject, so each copy finds its trio here.
	/// </summary>
	public static Dictionary<int, SeamlessObjectData> SeamlessObjectDataDictionary = new Dictionary<int, SeamlessObjectData>();

	public DirectionEnum Direction;
	public int Spacing;
	public float Speed = 1f;
	public int Id = -1;

	private Transform _parent;
	
	[Serializable]
	public class SeamlessObjectData
	{
		public SeamlessObject Left;
		public SeamlessObject Center;
		public SeamlessObject Right;

		private Transform _parent;

		public void SetParent(Transform parent)
		{
			_parent = parent;
            
			Left.transform.SetParent(parent);
			Center.transform.SetParent(parent);
			Right.transform.SetParent(parent);
		}

		/// <summary>
		/// Left ends up one width plus its Spacing to the left of the parent's origin, and Right
		/// the same distance to the right. Center keeps the position SetParent preserved, which is
		/// the parent's origin because the parent was placed on it.
		/// </summary>
		public void Reset()
		{
			Left.transform.localScale = _parent.transform.localScale;
			Center.transform.localScale = _parent.transform.localScale;
			Right.transform.localScale = _parent.transform.localScale;
			
			var position = Vector2.zero;
			position.x -= Left.RectTransform.sizeDelta.x;
			position.x -= Left.Spacing;
			Left.RectTransform.localPosition = position;
            
			position = Vector2.zero;
			position.x += Right.RectTransform.sizeDelta.x;
			position.x += Right.Spacing;
			Right.RectTransform.localPosition = position;
		}
	}
	
	private SeamlessObjectData _data
	{
		get { return SeamlessObjectDataDictionary[Id]; }
	}

	public RectTransform RectTransform
	{
		get { return GetComponent<RectTransform>(); }
	}

	private void Start()
	{
		if (Id == -1)
		{
			// An unset Id takes the current entry count, e.g. 0 for the first object.
			Id = SeamlessObjectDataDictionary.Count;
		}
        
		if (!SeamlessObjectDataDictionary.ContainsKey(Id))
		{
			_parent = new GameObject(Id.ToString(), typeof(RectTransform)).transform;
			_parent.SetParent(transform.parent);
			_parent.SetSiblingIndex(transform.GetSiblingIndex());
			
			_parent.position = transform.position;
			_parent.localScale = transform.localScale;
            
			var newData = new SeamlessObjectData();
			// The copies carry the Id already assigned above, so when their own Start runs the
			// entry exists and they skip this block.
			newData.Left = Instantiate(this);
			newData.Right = Instantiate(this);
			newData.Center = this;
            
			newData.SetParent(_parent);
            
			newData.Reset();
            
			SeamlessObjectDataDictionary.Add(Id, newData);
		}
	}

	private void Update()
	{
		// Only the object in the center role drives the trio, so movement is applied once per
		// frame.
		if (_data.Center != this)
		{
			return;
		}

		UpdateMovement();
        
		if (Direction == DirectionEnum.Right)
		{
			if (RectTransform.anchoredPosition.x > 0)
			{
				Switch();
			}
		}
		else
		{
			if (RectTransform.anchoredPosition.x < 0)
			{
				Switch();
			}
		}
	}

	private void UpdateMovement()
	{
		Move(_data.Left.transform);
		Move(_data.Center.transform);
		Move(_data.Right.transform);
	}

	private void Move(Transform tr)
	{
		// Lerp with t = Time.deltaTime * Speed moves each copy by (int)Direction * deltaTime *
		// Speed along x per frame, as long as t is at most 1.
		tr.localPosition = Vector3.Lerp(tr.localPosition, tr.localPosition + Vector3.right * (int)Direction, Time.deltaTime * Speed);
	}

	private void Switch()
	{
		var data = (Direction == DirectionEnum.Right) ? _data.Right : _data.Left;
        
		var position = data.RectTransform.anchoredPosition;
		// Moves the leading copy three widths against the direction (e.g. 600 units for a width of
		// 200), past the other two to the trailing end.
		position.x -= (3f * data.RectTransform.sizeDelta.x) * (int)Direction;
		data.RectTransform.anchoredPosition = position;
        
		if (Direction == DirectionEnum.Right)
		{
			_data.Right = _data.Center;
			_data.Center = _data.Left;
			_data.Left = data;
		}
		else
		{
			_data.Left = _data.Center;
			_data.Center = _data.Right;
			_data.Right = data;
		}   
	}
}
