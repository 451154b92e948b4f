/*
 * Checks what hosting alone sets up: the named local player as the only registered player, a
 * canvas with twelve children and a camera, a closed inventory, starting regen values, the level
 * text and the HUD's offsets.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class StartTests
{
    [Fact]
    public void start_as_host_spawns_the_local_player_with_its_gui()
    {
        Player player = Game.start();

        Assert.Equal("Peasant 1", player.name);
        Assert.Equal(new[] { player.gameObject }, NetworkController.players);
        Assert.Equal(12, GameObject.Find("Canvas(Clone)").transform.childCount);
        Assert.NotNull(GameObject.Find("Main Camera(Clone)"));
        Assert.False(player.inventory.gameObject.activeSelf);
        Assert.Equal(player.skill_tree.transform.parent, player.death_window.transform.parent);
        Assert.Equal(0.1f, player.health.regen_amount);
        Assert.Equal(0.75f, player.mana.regen_amount);
        Assert.Equal("Level: 1", player.player_level_gui.text);
        NetworkManagerHUD hud = NetworkManager.singleton.GetComponent<NetworkManagerHUD>();
        Assert.Equal((150, 290), (hud.offsetY, hud.offsetX));
    }
}
