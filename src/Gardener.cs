/*
 * A gardener walks straight toward the tile it was sent to, at Speed tiles a second. On arrival it
 * switches to gardening, and it goes idle once its object is cleared.
 */
using UnityEngine;

/// <summary>Walks to an object's cell, then gardens there until it is released (ObjetoAcaoAtual cleared).</summary>
public class Gardener : MonoBehaviour {
    public GardenerMoveStatus Status;
    public BaseSprite ObjetoAcaoAtual;
    /// <summary>Tiles a second.</summary>
    public float Speed = 4f;
    private Vector3 target;

    public void MoveTo(Vector2 cell) {
        this.target = IsoManager.instance.GetCTile((int)cell.x, (int)cell.y).transform.position;
        this.Status = GardenerMoveStatus.Walking;
    }

    private void Update() {
        if (this.Status == GardenerMoveStatus.Walking) {
            Vector3 way = this.target - base.transform.position;
            float step = this.Speed * Time.deltaTime;
            // Arrives when the distance left fits in this frame's step, snapping onto the target
            // so it never overshoots; at speed 4 a 16 ms frame moves 0.064.
            if (way.magnitude <= step) {
                base.transform.position = this.target;
                this.Status = GardenerMoveStatus.Gardering;
            }
            else {
                // Scaling by step / magnitude moves exactly one step along the line.
                base.transform.position += way * (step / way.magnitude);
            }
        }
        else if ((this.Status == GardenerMoveStatus.Gardering) && (this.ObjetoAcaoAtual == null)) {
            this.Status = GardenerMoveStatus.Idle;
        }
    }
}
