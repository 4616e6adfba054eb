// Top-level entry point that hands control straight to Functions.Start.
Functions.Start();
