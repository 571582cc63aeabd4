/*
 * Declares location check-in statuses and three callbacks: one for a completed check-in at a
 * landmark, one for a location status with an error message, and one for the closest landmark and
 * its availability.
 */
using RALTAVEL;
using RALTAVEL.BlueSquare;

public enum BlueSquareLocationStatus
{
    idle,
    waiting,
    failed,
    timeout,
    spoofed,
    complete
}

public delegate void BlueSquareCheckinComplete(BlueSquareLandmark landmark, GpsLocation location);
public delegate void BlueSquareLocationEvent(BlueSquareLocationStatus status, GpsLocation location, string errorMessage);
public delegate void BlueSquareLandmarksEvent(BlueSquareLocationStatus status, GpsLocation location, BlueSquareLandmark closestLandmark, bool isAvailable, string errorMessage);
