using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sends the pending events (EventLogData) to the server's log/upload, one JSON line an event in
/// the form field "logs", and drops from the saved list those the server took.
/// </summary>
public class EventLogUploader
{
	private bool uploading;

	public void TryToUploadEventLog()
	{
		if (uploading || RemoteRequest.Instance == null) return;
		List<EventLogData.Entry> pending = EventLogData.LoadPending();
		if (pending.Count == 0) return;

		var lines = new System.Text.StringBuilder();
		var sentIds = new HashSet<int>();
		foreach (EventLogData.Entry e in pending) {
			lines.Append(JsonMapper.ToJson(e)).Append('\n');
			sentIds.Add(e.id);
		}
		WWWForm form = new WWWForm();
		form.AddField("logs", lines.ToString());

		uploading = true;
		RemoteRequest.Instance.StartCoroutine(RemoteRequest.Instance.Request("log/upload", form,
			delegate (RemoteRequest.ResultCode result, string json) {
				uploading = false;
				if (result != RemoteRequest.ResultCode.Success || !IsSuccess(json)) return;
				List<EventLogData.Entry> now = EventLogData.LoadPending();
				now.RemoveAll(e => sentIds.Contains(e.id));
				EventLogData.SavePending(now);
			}));
	}

	static bool IsSuccess(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		return data.Keys.Contains("isSuccess") && (int)data["isSuccess"] == 1;
	}
}
