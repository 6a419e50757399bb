using UnityEngine;
using Zenject;

/// <summary>
/// Binds the scene's level progress for [Inject] members (UIManager).
/// </summary>
public class GameInstaller : MonoInstaller {
    [SerializeField]
    LevelProgressControl progressControl;

    public override void InstallBindings() {
        Container.Bind<LevelProgressControl>().FromInstance(progressControl).AsSingle();
    }
}
