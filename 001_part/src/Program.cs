Functions.Start();
