/*
 * Moves this row's GameObject one step among its siblings and mirrors the move in the video or
 * music playlist. Playlist index is sibling index minus one, so the first movable row is sibling
 * 1. The playlists are updated before SetSiblingIndex because each call reads the index from
 * before the move.
 */
using UnityEngine;

public class PlaylistOrderHandler : MonoBehaviour {
	[SerializeField]
	private VideoPanelController videoPanelController;
	[SerializeField]
	private PlaylistController playlistController;
	public void MoveUpInPlaylist() {
		// Sibling 1 is playlist index 0, the top, so "up" is refused there.
		if (gameObject.transform.GetSiblingIndex() > 1) {
			videoPanelController.UpdateVideoPlaylist("up", gameObject.transform.GetSiblingIndex() - 1);
			playlistController.MoveInVideoPlaylist("up", gameObject.transform.GetSiblingIndex() - 1);
			gameObject.transform.SetSiblingIndex(gameObject.transform.GetSiblingIndex() - 1);
		}
	}

	public void MoveDownInPlaylist() {
		videoPanelController.UpdateVideoPlaylist("down", gameObject.transform.GetSiblingIndex() - 1);
		playlistController.MoveInVideoPlaylist("down", gameObject.transform.GetSiblingIndex() - 1);
		gameObject.transform.SetSiblingIndex(gameObject.transform.GetSiblingIndex() + 1);
	}

	public void MoveUpInMusicPlaylist() {
		if (gameObject.transform.GetSiblingIndex() > 1) {
			playlistController.MoveInMusicPlaylist("up", gameObject.transform.GetSiblingIndex() - 1);
			gameObject.transform.SetSiblingIndex(gameObject.transform.GetSiblingIndex() - 1);
		}
	}

	public void MoveDownInMusicPlaylist() {
		playlistController.MoveInMusicPlaylist("down", gameObject.transform.GetSiblingIndex() - 1);
		gameObject.transform.SetSiblingIndex(gameObject.transform.GetSiblingIndex() + 1);
	}
}
