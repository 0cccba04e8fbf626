// Keeps the stand-in library non-empty until its parts are written.
