using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The garden's gardeners, and the objects that show the garden's two characters.</summary>
public class Garden : MonoBehaviour {
    public static Garden garden;
    public List<Gardener> Gardeners;
    public BaseSprite TotalChar1;
    public BaseSprite TotalChar2;

    private void Awake() {
        garden = this;
    }

    /// <summary>Hands a free gardener to callback; runs nenhumLivre when none is free.</summary>
    public void GardenerDisponivel(Action<Gardener> callback, Action nenhumLivre) {
        Gardener free = this.Gardeners.FirstOrDefault(g => !g.ObjetoAcaoAtual);
        if (free) {
            callback(free);
        }
        else if (nenhumLivre != null) {
            nenhumLivre();
        }
    }
}
