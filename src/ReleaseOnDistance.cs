/*
 * Returns the object to the pool once it lies farther behind the player's x than half of
 * PatternGenerator.MARGIN_LEFT; nothing is released while the game is over.
 */
using UnityEngine;

public class ReleaseOnDistance : MonoBehaviour
{
    private Transform _transform;

    void Start()
    {
        _transform = transform;
    }

    void Update()
    {
        if (!GameController.IsGameOver)
        {
            var position = _transform.position;

            if (position.x < GameplayController.PlayerPosition.x - PatternGenerator.MARGIN_LEFT / 2)
            {
                PoolManager.ReleaseObject(gameObject);
            }
        }

    }
}
