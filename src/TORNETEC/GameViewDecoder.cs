using System;
using UnityEngine;
using UnityEngine.UI;

namespace TORNETEC
{
	/// <summary>
	/// Decodes the stream's JPEG frames into ReceivedTexture, and reads the desktop frame header
	/// that GameViewEncoder writes before them.
	/// </summary>
	public class GameViewDecoder : MonoBehaviour
	{
		public bool FastMode = true;
		public bool AsyncMode = true;
		public float DecoderDelay = 0f;
		public bool Mono = false;
		public FilterMode DecodedFilterMode = FilterMode.Bilinear;
		public TextureWrapMode DecodedWrapMode = TextureWrapMode.Clamp;
		public float Sharpen;
		public float DeNoise;
		public GameViewPreviewType PreviewType;
		public RawImage PreviewRawImage;
		public MeshRenderer PreviewMeshRenderer;
		public ushort label = 6001;

		public Texture2D ReceivedTexture;
		public UnityEventTexture OnReceivedTextureEvent = new UnityEventTexture();
		public UnityEventRect OnReceivedDesktopFrameRectEvent = new UnityEventRect();

		private float monitorScaling = 1f;
		private FMDesktopSystemOS systemOS;
		public float GetFMDesktopMonitorScaling { get { return monitorScaling; } }
		public FMDesktopSystemOS GetFMDesktopSystemOS { get { return systemOS; } }

		public static GameViewDecoder InitAndCreate(GameObject go, Material matColorAdjustment, bool fastMode, bool asyncMode, float decoderDelay, bool mono, FilterMode filterMode, TextureWrapMode wrapMode, float sharpen, float deNoise, GameViewPreviewType previewType, RawImage previewRawImage, MeshRenderer previewMeshRenderer, ushort label)
		{
			GameViewDecoder decoder = go.AddComponent<GameViewDecoder>();
			decoder.FastMode = fastMode;
			decoder.AsyncMode = asyncMode;
			decoder.DecoderDelay = decoderDelay;
			decoder.Mono = mono;
			decoder.DecodedFilterMode = filterMode;
			decoder.DecodedWrapMode = wrapMode;
			decoder.Sharpen = sharpen;
			decoder.DeNoise = deNoise;
			decoder.PreviewType = previewType;
			decoder.PreviewRawImage = previewRawImage;
			decoder.PreviewMeshRenderer = previewMeshRenderer;
			decoder.label = label;
			return decoder;
		}

		/// <summary>
		/// A desktop frame: GameViewEncoder's header with this label, then a JPEG. The rect event
		/// follows the texture event.
		/// </summary>
		public void Action_ProcessImageData(byte[] _byteData)
		{
			if (_byteData.Length <= GameViewEncoder.HeaderSize || BitConverter.ToUInt16(_byteData, 0) != label) return;

			Rect rect = new Rect(BitConverter.ToInt16(_byteData, 2), BitConverter.ToInt16(_byteData, 4), BitConverter.ToInt16(_byteData, 6), BitConverter.ToInt16(_byteData, 8));
			byte[] jpg = new byte[_byteData.Length - GameViewEncoder.HeaderSize];
			Buffer.BlockCopy(_byteData, GameViewEncoder.HeaderSize, jpg, 0, jpg.Length);
			if (!DecodeJPEG(jpg)) return;

			monitorScaling = BitConverter.ToSingle(_byteData, 10);
			systemOS = (FMDesktopSystemOS)_byteData[14];
			OnReceivedDesktopFrameRectEvent.Invoke(rect);
		}

		/// <summary>
		/// A bare JPEG frame, with no desktop information.
		/// </summary>
		public void Action_ProcessMJPEGData(byte[] _byteData)
		{
			DecodeJPEG(_byteData);
		}

		private bool DecodeJPEG(byte[] jpg)
		{
			if (ReceivedTexture == null) ReceivedTexture = new Texture2D(2, 2, TextureFormat.RGB24, false);
			if (!ReceivedTexture.LoadImage(jpg)) return false;
			ReceivedTexture.filterMode = DecodedFilterMode;
			ReceivedTexture.wrapMode = DecodedWrapMode;

			if (PreviewType == GameViewPreviewType.RawImage && PreviewRawImage != null) PreviewRawImage.texture = ReceivedTexture;
			if (PreviewType == GameViewPreviewType.MeshRenderer && PreviewMeshRenderer != null) PreviewMeshRenderer.material.mainTexture = ReceivedTexture;
			OnReceivedTextureEvent.Invoke(ReceivedTexture);
			return true;
		}
	}
}
