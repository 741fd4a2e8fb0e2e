/*
 * Holds the result of a mesh repair check as a serializable object. Each property reads and writes
 * one private field, with no checks and no derived values. The status text, job status, progress
 * value and paired vertex and face counts are independent of each other. Whatever code fills the
 * object decides how they relate.
 */
using System;

namespace FCore.falgoritms.meshrepair;

[Serializable]
public sealed class CheckResponse
{
	private string status;

	private string message;

	private string error;

	private RepairStatus jobStatus;

	/// <summary>
	/// Stored exactly as given. No range is checked, so any double, negative or NaN included,
	/// round-trips unchanged.
	/// </summary>
	private double process;

	private int timeFix;

	private int queueCountValue;

	private bool isFixed;

	private int verticesCount;

	private int verticesCountFixed;

	private int faceCount;

	private int faceCountFixed;

	public string Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public string Message
	{
		get
		{
			return message;
		}
		set
		{
			message = value;
		}
	}

	public string Error
	{
		get
		{
			return error;
		}
		set
		{
			error = value;
		}
	}

	public RepairStatus JobStatus
	{
		get
		{
			return jobStatus;
		}
		set
		{
			jobStatus = value;
		}
	}

	public double Process
	{
		get
		{
			return process;
		}
		set
		{
			process = value;
		}
	}

	public int TimeFix
	{
		get
		{
			return timeFix;
		}
		set
		{
			timeFix = value;
		}
	}

	public int queueCount
	{
		get
		{
			return queueCountValue;
		}
		set
		{
			queueCountValue = value;
		}
	}

	public bool Fixed
	{
		get
		{
			return isFixed;
		}
		set
		{
			isFixed = value;
		}
	}

	public int VerticesCount
	{
		get
		{
			return verticesCount;
		}
		set
		{
			verticesCount = value;
		}
	}

	/// <summary>
	/// Set separately from VerticesCount. The class never compares the two or updates one from the
	/// other.
	/// </summary>
	public int VerticesCount_Fixed
	{
		get
		{
			return verticesCountFixed;
		}
		set
		{
			verticesCountFixed = value;
		}
	}

	public int FaceCount
	{
		get
		{
			return faceCount;
		}
		set
		{
			faceCount = value;
		}
	}

	public int FaceCount_Fixed
	{
		get
		{
			return faceCountFixed;
		}
		set
		{
			faceCountFixed = value;
		}
	}
}
