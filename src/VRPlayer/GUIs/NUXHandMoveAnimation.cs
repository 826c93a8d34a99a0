/*
 * Slides a hand graphic along one axis and hides it once its time is up. Start takes the travel
 * distance as twice the absolute starting coordinate on the chosen axis. Update then moves it by
 * distance divided by duration per second, so a start at x = -1.5 over 2 s covers 3 units to the
 * right, ending near +1.5.
 */
using UnityEngine;

namespace VRPlayer.GUIs
{
	/// <summary>
	/// 获取手的运动方向
	/// </summary>
	public enum NUXHandMoveDirection
	{
		X,
		Y
	}

	/// <summary>
	/// 帮助页面的滑动手掌的动画
	/// </summary>
	public class NUXHandMoveAnimation : MonoBehaviour
	{
		/// <summary>
		/// 帮助页面动画的方向，垂直，还是水平
		/// </summary>
		public NUXHandMoveDirection m_Direction;
		
		/// <summary>
		/// 动画持续时间
		/// </summary>
		public float m_Duration = 2f;
		
		/// <summary>
		/// 已经持续了多久
		/// </summary>
		private float m_Elapsed = 0.0f;
		
		/// <summary>
		/// 运动的距离
		/// </summary>
		private float m_Distance = 0.0f;
		
		void Start ()
		{
			if (m_Direction == NUXHandMoveDirection.Y) {
				this.m_Distance = 2 * Mathf.Abs (this.transform.position.y);
			} else if (m_Direction == NUXHandMoveDirection.X) {
				this.m_Distance = 2 * Mathf.Abs (this.transform.position.x);
			}
		}
		
		void Update ()
		{
			if (m_Direction == NUXHandMoveDirection.Y) {
				// Translate works in the object's own axes by default, and the step scales with
				// Time.deltaTime. A zero m_Duration would make the step infinite.
				this.transform.Translate (Vector3.up * Time.deltaTime / m_Duration * m_Distance);
			} else if (m_Direction == NUXHandMoveDirection.X) {
				this.transform.Translate (Vector3.right * Time.deltaTime / m_Duration * m_Distance);
			}
			
			this.m_Elapsed += Time.deltaTime;
			
			/* 帮助界面动画执行完毕 */
			if (this.m_Elapsed > m_Duration) {
				// Deactivating the object stops Update as well, so the hand does not keep moving
				// after the animation.
				this.gameObject.SetActive (false);
			}
		}
	}
}
