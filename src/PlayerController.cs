using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour, IPointerDownHandler
{
	public Move m_move;

	public void SetMove(Move p_move)
	{
		m_move = p_move;
	}

	/// <summary>
	/// Taps and Space are ignored after game over.
	/// </summary>
	public void OnPointerDown(PointerEventData ped)
	{
		if(!GameController.IsGameOver)
		{
			m_move.Jump(false);
		}
	}

	private void Update()
	{
		if(!GameController.IsGameOver && Input.GetKeyDown(KeyCode.Space))
		{
			m_move.Jump(false);
		}
	}
}
