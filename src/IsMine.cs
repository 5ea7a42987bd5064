/*
 * Turns off movement, weapon input and the camera object on player copies owned by other clients,
 * so only the local copy reacts to this machine's input.
 */
using Photon.Pun;
using UnityEngine;

public class IsMine : MonoBehaviour
{
    [SerializeField] private PlayerControl _playerControl;
    [SerializeField] private Gun _gun;
    [SerializeField] private GameObject _camera;
    [SerializeField] private PhotonView _photonView;

    private void Start()
    {
        _photonView=GetComponent<PhotonView>();    
        if(!_photonView.IsMine)
        {
            _playerControl.enabled = false;
            _gun.enabled = false;
            _camera.SetActive(false);
        }
    }
}
