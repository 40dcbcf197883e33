/// <summary>
/// Read-only wrapper over one BRIDAVIK_VIDEODATA; every property reads straight through to data,
/// which must not be null.
/// </summary>
public class VideoData {
    public BRIDAVIK_VIDEODATA data;

    public VideoData(BRIDAVIK_VIDEODATA data){
        this.data = data;
    }

	public string Title{
        get { return data.title; }
	}

    public string Author{
        get { return data.author; }
	}

    public string Description{
        get { return data.description; }
    }

    public string Thumbnail{
		get { return data.thumbnail; }
	}

    public bool StreamingAvailable{
		get { return data.stream_available; }
	}

    public bool DownloadAvailable{
        get { return data.download_available; }
    }

    public string Splash
    {
        get { return data.detailImage; }
    }
}
